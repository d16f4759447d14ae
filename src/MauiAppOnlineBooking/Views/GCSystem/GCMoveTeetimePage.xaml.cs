/*
 * Lets the user move an existing tee-time booking to another date and slot. The old slot is shown
 * from Function.GetQidTeetime(), and each date change reloads the day type, the price tables and
 * the tee-time grid for that date. Selected_Date is the central reset-and-load path, reached from
 * the date picker, from pull-to-refresh and from the error path of SetSelectTeetime. Tapping a
 * tee-time frame toggles its id in _AlTeetime, up to _MaximumBook. Continue turns those ids into
 * teetime_set items, hands them to Function.SetSelectTeetime and navigates to GCMoveConfirmPage.
 * Member-verify rows are found by name from the suffix in a button's ClassId, and the page's own
 * service calls share one HttpClient and turn failures into null, empty or default values.
 */
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;
using System.Collections;

namespace MauiAppOnlineBooking.Views.GCSystem;
public partial class GCMoveTeetimePage : ContentPage
{
    /// <summary>
    /// One HttpClient serves every service call made by this page; _Response and _URL below are
    /// overwritten by each call, so they only ever hold the latest request.
    /// </summary>
    private readonly HttpClient _Client = new HttpClient();
    private HttpResponseMessage _Response = new HttpResponseMessage();
    /// <summary>
    /// Holds the ClassId strings of the tee-time frames that are currently selected. OnTappTeetime
    /// adds and removes them, Selected_Date clears them, and SetSelectTeetime splits each one on
    /// '_'.
    /// </summary>
    private ArrayList _AlTeetime = new ArrayList();
    List<teetime_set> _ListTeetime = new List<teetime_set>();
    /// <summary>
    /// SetSelectTeetime replaces this with a new object for each selected id, so each list entry is
    /// a separate instance.
    /// </summary>
    teetime_set _Teetime = new teetime_set();
    /// <summary>
    /// Reassigned with each verification response by WSMemberVerify and Clicked_Check; it is null
    /// after a failed call.
    /// </summary>
    ms_rt ms_rt = new ms_rt();

    string _URL = "";
    string _Golfer_Type_Select = "";
    /// <summary>
    /// Cap on selected tee times, checked in OnTappTeetime. At 1, a second frame can only be picked
    /// after the first one is tapped again to release it.
    /// </summary>
    short _MaximumBook = 1;
    /// <summary>
    /// Incremented on each selection and decremented on each deselection in OnTappTeetime.
    /// </summary>
    short _MaximumBook_Count;
    /// <summary>
    /// Reset to false on each date change. LoadPrice sets it to true when any regular or promotion
    /// row is named "Package".
    /// </summary>
    bool _Check_PromotionMsg;
    public GCMoveTeetimePage()
	{
		InitializeComponent();
        // The old-slot label is built from three readings of the same qid teetime value: date,
        // then time, then course in parentheses.
        Label_Old_Teetime.Text = Function.QidTeetimeToDate(Function.GetQidTeetime()) + " "
                               + Function.QidTeetimeToTime(Function.GetQidTeetime()) + "("
                               + Function.QidTeetimeToCourse(Function.GetQidTeetime()) + ")";
        // The picker is bounded by the move window, so DateSelected_Date only fires for dates
        // inside it.
        DatePicker_teetime.MinimumDate = Function.DateToDate(Function.GetMinimumDateMove());
        DatePicker_teetime.MaximumDate = Function.DateToDate(Function.GetMaximumDateMove());

        // Course buttons start in the default style; Clicked_Course later marks one of them as
        // selected.
        Button_Course_0.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_1.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_2.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_3.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
    }

    void DateSelected_Date(object sender, DateChangedEventArgs e)
    {
        // Every date change goes through Selected_Date, which rebuilds the whole page for the new
        // date.
        Selected_Date();
    }
    async void Refreshing_Teetime(object sender, EventArgs e)
    {
        // Waits one second before reloading. Selected_Date is async void, so the call returns at
        // its first await and IsRefreshing is cleared before the tee times and prices finish
        // loading.
        await Task.Delay(1000);
        Selected_Date();
        RefreshView_Teetime.IsRefreshing = false;
    }
    async void Tap_PopAsync(object sender, EventArgs e)
    {
        // Goes back one level in Shell routing without storing a selection.
        await Shell.Current.GoToAsync("..");
    }
    /// <summary>
    /// Clears the selection and the tee-time and price areas, fetches the day type, then loads
    /// prices and tee times for the picked date. ClearDialogTeetime and ClearPrice must run before
    /// the loads, because the loads only append to the grids and LoadPrice treats null LR_/LP_
    /// labels as free price blocks.
    /// </summary>
    async void Selected_Date()
    {
        _Check_PromotionMsg = false;
        Label_Date.Text = Function.DateToStr(DatePicker_teetime.Date);
        ClearDialogTeetime();
        _AlTeetime.Clear();
        StackLayout_Emtry_Teetime.IsVisible = true;
        // A failed day-type request returns "", so the label then shows "()".
        Label_WSDayType.Text = "(" + await WSDayType(DatePicker_teetime.Date) + ")";
        ShowLoadingTeetime();
        await Task.Delay(100);
        ClearPrice();
        // LoadPrice is async void and is not awaited, so the price grids fill while the tee-time
        // load below is still running.
        LoadPrice();
        // The current booking's voucher and qid teetime go with the request; LoadTeetime maps them
        // to the booking_number and itemcode query parameters.
        await LoadTeetime(Function.GetGolfCourseCodeCurrent(), Function.GetMSIndividualQid(), DatePicker_teetime.Date, Function.GetVoucher(), Function.GetQidTeetime());
        // ClearDialogTeetime made all five stacks visible. After loading, only the first is left
        // showing, and Clicked_Course switches between them.
        StackLayout_LoadTeetime_0.IsVisible = true;
        StackLayout_LoadTeetime_1.IsVisible = false;
        StackLayout_LoadTeetime_2.IsVisible = false;
        StackLayout_LoadTeetime_3.IsVisible = false;
        StackLayout_LoadTeetime_4.IsVisible = false;
    }
    async void Clicked_Continue(object sender, EventArgs e)
    {
        // Continue needs at least one selected frame; with none, the user only gets a prompt.
        if (_AlTeetime.Count <= 0)
        {
            await DisplayAlert("Message", "Select Teetime", "OK");
        }
        else
        {
            await Task.Delay(1000);
            // SetSelectTeetime is async void, so the empty-teetime stack is hidden as soon as it
            // starts, not after navigation completes.
            SetSelectTeetime();
            StackLayout_Emtry_Teetime.IsVisible = false;
        }
    }
    /// <summary>
    /// Tap handler passed to GCTeetimeList.Load for each tee-time frame. The frame's ClassId is the
    /// selection key and its style class is the selection state: Default or Book means free to
    /// pick, Select means picked, Disable means not pickable.
    /// </summary>
    void OnTappTeetime(object sender, EventArgs e)
    {
        var _Frame = (Frame)sender;
        string QidTeetime = _Frame.ClassId;

        try
        {
            // Removing first makes the tap a toggle. A picked frame's id is dropped before its
            // style is tested, and Remove does nothing when the id is absent.
            _AlTeetime.Remove(QidTeetime);

            if (_Frame.Style.Class == "Style_Booking_Default" || _Frame.Style.Class == "Style_Booking_Book")
            {
                // With _MaximumBook at 1, the count is 0 only when nothing else is picked. Tapping
                // a second frame while one is held shows the limit message and changes nothing.
                if (_AlTeetime.Count < _MaximumBook)
                {
                    _AlTeetime.Add(QidTeetime);

                    _MaximumBook_Count++;
                    _Frame.Style = (Style)Microsoft.Maui.Controls.Application.Current.Resources["Style_Booking_Select"];
                }
                else
                {
                    // The alert is not awaited, so the handler returns while it is still open.
                    DisplayAlert("Message", "Out of limited", "Close");
                }
            }
            else if (_Frame.Style.Class != "Style_Booking_Disable")
            {
                // Reached for a frame in the Select style. Its id was already removed above, so
                // only the count and the style are restored here. Disabled frames fall through
                // both branches unchanged.
                _MaximumBook_Count--;
                _Frame.Style = (Style)Microsoft.Maui.Controls.Application.Current.Resources["Style_Booking_Default"];
            }
        }
        catch
        {

        }
    }

    async void Clicked_Check(object sender, EventArgs e)
    {
        // Verifies one member-ID row. A ClassId whose third and fourth '_'-separated parts are 1
        // and 4 targets Entry_Verify_Member_1_4 and the matching success and error images. A
        // ClassId with fewer than four parts throws before any lookup.
        var _Button = (Button)sender;
        string StatusButton = _Button.ClassId;
        var _Entry_Member_ID = this.FindByName("Entry_Verify_Member_" + StatusButton.Split('_')[2] + "_" + StatusButton.Split('_')[3]) as Entry;
        var _Imgae_Success = this.FindByName("Image_Verify_Success_" + StatusButton.Split('_')[2] + "_" + StatusButton.Split('_')[3]) as Image;
        var _Imgae_Error = this.FindByName("Image_Verify_Error_" + StatusButton.Split('_')[2] + "_" + StatusButton.Split('_')[3]) as Image;

        // An empty entry only gets focus, and no request is made.
        if (string.IsNullOrEmpty(_Entry_Member_ID.Text))
        {
            _Entry_Member_ID.Focus();
            return;
        }

        // A disabled entry has already been verified, so tapping Check again does nothing.
        if (_Entry_Member_ID.IsEnabled == false)
        {
            return;
        }
        // Prevents the same ID from being verified in two golfer rows. This row's entry is still
        // enabled at this point, so it cannot match itself.
        string MemberIDAlready = CheckMemberIDAlready(_Entry_Member_ID.Text);
        if (string.IsNullOrEmpty(MemberIDAlready))
        {
            ms_rt = await WSMemberVerify(Master.Functions.Function.GetGolfCourseCodeCurrent(), Master.Functions.Function.DateToStr(DatePicker_teetime.Date), _Entry_Member_ID.Text);
            if (ms_rt != null)
            {
                // Success needs both an empty error field and a non-empty success field in the
                // response.
                if (string.IsNullOrEmpty(ms_rt.error) && !string.IsNullOrEmpty(ms_rt.success))
                {
                    // Locking the entry marks the row as verified. CheckMemberIDAlready and the
                    // disabled check above both rely on IsEnabled being false.
                    _Entry_Member_ID.BackgroundColor = (Color)Microsoft.Maui.Controls.Application.Current.Resources["color_disable"];
                    _Entry_Member_ID.IsEnabled = false;

                    _Imgae_Error.IsVisible = false;
                    _Imgae_Success.IsVisible = true;
                }
                else
                {
                    // The server's error text is shown as is; the alert is not awaited.
                    DisplayAlert("Message", ms_rt.error, "Close");
                    _Imgae_Success.IsVisible = false;
                    _Imgae_Error.IsVisible = true;
                }
            }
            else
            {
                // Null means the request or the parsing threw inside WSMemberVerify.
                _Imgae_Success.IsVisible = false;
                _Imgae_Error.IsVisible = true;
            }
        }
        else
        {
            DisplayAlert("Message", MemberIDAlready, "Close");
        }
    }

    void Clicked_Clear(object sender, EventArgs e)
    {
        // Undoes a verification for the row named by the ClassId suffix, as in Clicked_Check. It
        // empties and re-enables the entry, hides both images and restores the default color, so
        // the ID can be checked again.
        var _Button = (Button)sender;
        string StatusButton = _Button.ClassId;
        var _Entry_Member_ID = this.FindByName("Entry_Verify_Member_" + StatusButton.Split('_')[2] + "_" + StatusButton.Split('_')[3]) as Entry;
        var _Imgae_Success = this.FindByName("Image_Verify_Success_" + StatusButton.Split('_')[2] + "_" + StatusButton.Split('_')[3]) as Image;
        var _Imgae_Error = this.FindByName("Image_Verify_Error_" + StatusButton.Split('_')[2] + "_" + StatusButton.Split('_')[3]) as Image;
        _Entry_Member_ID.Text = "";
        _Entry_Member_ID.IsEnabled = true;
        _Imgae_Success.IsVisible = false;
        _Imgae_Error.IsVisible = false;
        _Entry_Member_ID.BackgroundColor = (Color)Microsoft.Maui.Controls.Application.Current.Resources["DefaultColor"];
    }

    void Clicked_Course(object sender, EventArgs e)
    {
        // Shows the tee-time stack for one course. The third '_' part of the sender's ClassId is
        // parsed as the index; for example, 2 selects StackLayout_LoadTeetime_2 and
        // Button_Course_2. A non-numeric part throws FormatException.
        var _ButtonStatus = (Button)sender;
        short i = short.Parse(_ButtonStatus.ClassId.Split('_')[2]);
        var _StackLayout_Teetime = this.FindByName("StackLayout_LoadTeetime_" + i.ToString()) as StackLayout;
        var _Button_Course = this.FindByName("Button_Course_" + i.ToString()) as Button;


        // All buttons go back to the default style first, so only the sender ends up in the
        // selected style.
        Button_Course_0.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_1.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_2.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_3.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];

        // The label comes from the named button's text. A button whose text is "1" is labelled as
        // the night golf course.
        Label_Course.Text = _Button_Course.Text == "1" ? "Course " + _Button_Course.Text + " (Night Golf)" : "Course " + _Button_Course.Text;
        _ButtonStatus.Style = (Style)Application.Current.Resources["Style_Button_Course_Select"];
        // Hiding all five stacks and then showing one leaves only the chosen course's stack
        // visible.
        StackLayout_LoadTeetime_0.IsVisible = false;
        StackLayout_LoadTeetime_1.IsVisible = false;
        StackLayout_LoadTeetime_2.IsVisible = false;
        StackLayout_LoadTeetime_3.IsVisible = false;
        StackLayout_LoadTeetime_4.IsVisible = false;
        _StackLayout_Teetime.IsVisible = true;
    }
    public void ShowLoadingTeetime()
    {
        // Puts the status area into its loading state and hides the not-found label.
        StackLayout_Status_Loading.IsVisible = true;
        ActivityIndicator_LoadingTeetime.IsVisible = true;
        Label_DataNotFound.IsVisible = false;
    }
    /// <summary>
    /// Same list as the booking page, asked for this booking item, so the server can leave out or
    /// disable what it may not move to.
    /// </summary>
    public async Task LoadTeetime(string cbcode, string ms_individual_qid, DateTime? date, string voucher, string qid_teetime)
    {
        // The booking's voucher is sent as booking_number and the old slot's qid as itemcode;
        // book_status is fixed to A.
        _URL = string.Format("{0}WSTeetimeGet?cbcode={1}&date={2}&book_status=A&ms_individual_qid={3}&booking_number={4}&itemcode={5}", Function.GetApi(), cbcode, Function.DateToStr(date), ms_individual_qid, voucher, qid_teetime);
        // OnTappTeetime is passed in so that each tee-time frame built by the list calls back into
        // this page's selection logic.
        await GCTeetimeList.Load(this, _URL, OnTappTeetime);
    }
    /// <summary>
    /// Turns the selected ids into teetime_set items. Each id is split on '_': for "12_06:30_2",
    /// qid becomes "12", time "06:30" and coruse "2". An id with fewer than three parts throws,
    /// which shows the error alert and reloads the date.
    /// </summary>
    public async void SetSelectTeetime()
    {
        // The list is rebuilt from scratch on each call, so repeated Continue taps do not append
        // duplicates.
        _ListTeetime.Clear();
        try
        {
            foreach (string tArr in _AlTeetime)
            {
                _Teetime = new teetime_set();
                _Teetime.qid = tArr.Split('_')[0];
                _Teetime.time = tArr.Split('_')[1];
                _Teetime.coruse = tArr.Split('_')[2];

                _ListTeetime.Add(_Teetime);
            }
            // The list is handed over before navigation, so the confirm page can read the
            // selection through Function.
            Function.SetSelectTeetime(_ListTeetime);

            // Navigation is not awaited, so a failure of the navigation itself is not caught by
            // the catch below.
            Shell.Current.GoToAsync("GCMoveConfirmPage");
        }
        catch
        {
            await DisplayAlert("Message", "An error has occurred. Please try again.", "Close");
            // Reloading resets the selection, so the user has to pick again.
            Selected_Date();
        }
    }
    public async Task<string> WSDayType(DateTime? date)
    {
        // Returns the day_type field of the WSDayType response for the date, or "" on any failure,
        // including a body that does not parse.
        try
        {
            _URL = string.Format("{0}WSDayType?date={1}", Function.GetApi(), Function.DateToStr(date));
            _Response = await _Client.GetAsync(_URL);
            // ClearJsonString is applied to the raw body before deserializing, as in the other
            // service calls on this page.
            return JsonConvert.DeserializeObject<ws_day_type>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync())).day_type;
        }
        catch
        {
            return "";
        }
    }
    public async Task<short> IndividualMaximumBook()
    {
        // Reads the booking limit as a plain number in the response body. The request is waited on
        // with .Result, and only the body read is awaited. Any failure returns 2, including a
        // non-numeric body or a value outside the short range.
        try
        {
            _URL = string.Format("{0}IndividualMaximumBook", Function.GetApi());
            _Response = _Client.GetAsync(_URL).Result;
            return Int16.Parse(await _Response.Content.ReadAsStringAsync());
        }
        catch
        {
            return 2;
        }
    }
    public async Task<ms_rt> WSMemberVerify(string cbcode, string date, string member_id)
    {
        // Asks the server to verify a member ID for the course and date. The parsed response is
        // stored in the ms_rt field as well as returned. Any exception gives null, which
        // Clicked_Check shows as a failed check.
        try
        {
            _URL = string.Format("{0}WSMemberVerify?cbcode={1}&date={2}&member_id={3}", Function.GetApi(), cbcode, date, member_id);
            _Response = await _Client.GetAsync(_URL);
            string _JsonMS = await _Response.Content.ReadAsStringAsync();
            _JsonMS = Function.ClearJsonString(_JsonMS);
            ms_rt = JsonConvert.DeserializeObject<Master.Api.ms_rt>(_JsonMS);

            return ms_rt;
        }
        catch
        {
            return null;
        }
    }
    public string CheckMemberIDAlready(string member_id)
    {
        // Scans the 20 golfer rows named by i 0–1 and j 0–9. A row counts only if its picker
        // exists, its sub-golfer layout is visible, a golfer type with id "MEM" is picked, and its
        // entry is disabled and holds the same ID. Returns "ID Already" for the first such row and
        // "" when none match.
        for (Int16 i = 0; i <= 1; i++)
        {
            for (Int16 j = 0; j <= 9; j++)
            {
                var _Picker_TypeGolfer = this.FindByName("Picker_TypeGolfer_" + i.ToString() + "_" + j.ToString()) as Picker;
                var _StackLayout_SubGolfer = this.FindByName("StackLayout_SubGolfer_" + i.ToString() + "_" + j.ToString()) as StackLayout;

                if (_Picker_TypeGolfer != null)
                {
                    if (_StackLayout_SubGolfer.IsVisible)
                    {
                        if (_Picker_TypeGolfer.SelectedIndex >= 0)
                        {
                            _Golfer_Type_Select = ((ms_new_list)_Picker_TypeGolfer.SelectedItem).id;
                            if (_Golfer_Type_Select.Equals("MEM"))
                            {
                                var _Entry_Member = this.FindByName("Entry_Verify_Member_" + i.ToString() + "_" + j.ToString()) as Entry;
                                // The comparison is exact and case-sensitive, so IDs that differ
                                // only in case or spacing are not treated as duplicates.
                                if (member_id.Equals(_Entry_Member.Text) && !_Entry_Member.IsEnabled)
                                {
                                    return "ID Already";
                                }
                            }
                        }
                    }
                }
            }
        }
        return "";
    }
    async void LoadPrice()
    {
        // Builds up to three price blocks in Grid_Price_0/1/2, with regular rows in column 0 and
        // promotion rows in column 1. LR_n or LP_n holds the time of block n, with null meaning
        // unused, and a row goes to the first block whose label is null or equal to its time. Once
        // all three labels are set, rows with any other time are not shown. Any exception ends the
        // build silently and leaves what was already added.
        try
        {
            // The two requests run one after the other. A null list from either one skips its
            // loop.
            List<ws_info_price> _ListPriceRT = await WSInfoPriceRegular(Function.GetGolfCourseCodeCurrent(), DatePicker_teetime.Date);
            List<ws_info_price> _ListPricePM = await WSInfoPricePromotion(Function.GetGolfCourseCodeCurrent(), DatePicker_teetime.Date);

            // j is the next row in column 0 and k the next row in column 1. headToggle decides
            // whether entering a block writes its header.
            short j = 0;
            short k = 0;
            short headToggle = 1;

            if (_ListPriceRT != null)
            {
                // An empty regular list sets the flag to 0, but it is reset to 0 before the
                // promotion loop anyway.
                if (_ListPriceRT.Count == 0)
                {
                    headToggle = 0;
                }
                else
                {
                    foreach (ws_info_price _PriceTmp in _ListPriceRT)
                    {
                        Grid _Grid_Tmp = new Grid
                        {
                            RowDefinitions =
                                    {
                                    new RowDefinition(),
                                    new RowDefinition()
                                },
                            ColumnDefinitions =
                                    {
                                    new ColumnDefinition(),
                                    new ColumnDefinition()
                                },
                        };

                        if (_PriceTmp.golfer_name == "Package")
                        {
                            _Check_PromotionMsg = true;
                        }

                        // Trace for times A, A, B. The first A takes block 0 while the flag is 1:
                        // it writes the header at row 0 and "Green fee (Only)" at row 1, puts the
                        // price at row 2 and sets the flag to 0. The second A matches LR_0, skips
                        // the header and goes to row 3. B falls to block 1, whose header test of 0
                        // passes.
                        if (LR_0.Text == null || _PriceTmp.time == LR_0.Text)
                        {
                            if (headToggle == 1)
                            {
                                j = 0;
                                _Grid_Tmp.Add(new Label { Text = "Night Golf ", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"], Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                                _Grid_Tmp.Add(new Label { Text = _PriceTmp.time, HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, 0);
                                // Storing the time in LR_0 claims block 0 for that time.
                                Grid_Price_0.Add(_Grid_Tmp, 0, j); LR_0.Text = _PriceTmp.time;
                                j++;
                                Grid_Price_0.Add(new Label { Text = "Green fee (Only)", HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 0, j);
                            }
                            // The row index advances even when the price below is skipped, so a
                            // skipped row leaves an empty grid row.
                            j++;
                            _Grid_Tmp = new Grid();
                            // Rows whose price renders as the text "0.0" are not drawn.
                            if (_PriceTmp.price.ToString() != "0.0")
                            {
                                // A Package row gets an extra red note row above its price, which
                                // pushes the price one row down.
                                if (_PriceTmp.golfer_name == "Package")
                                {
                                    Grid_Price_0.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "(Greenfee+Caddie+Cart)", FontSize = 12, TextColor = Color.FromHex("#ff0000"), HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] } }, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 2) }, 0, j);
                                    j++;
                                }

                                // _Grid_Tmp was replaced above, so the name and price go into a
                                // fresh two-cell grid that is placed as one row of the block.
                                _Grid_Tmp.Add(new Label { Text = _PriceTmp.golfer_name, TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                                _Grid_Tmp.Add(new Label { Text = Function.NumberFormat(_PriceTmp.price.ToString()), TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);
                                Grid_Price_0.Add(_Grid_Tmp, 0, j);
                            }
                            // Leaving the flag at 0 lets the next new time pass block 1's header
                            // test.
                            headToggle = 0;
                        }
                        else if (LR_1.Text == null || _PriceTmp.time == LR_1.Text)
                        {
                            // Block 1 writes its header when the flag is 0, which is the value the
                            // block 0 branch leaves behind.
                            if (headToggle == 0)
                            {
                                j = 0;
                                _Grid_Tmp.Add(new Label { Text = "Night Golf ", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"], Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                                _Grid_Tmp.Add(new Label { Text = _PriceTmp.time, HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, 0);
                                Grid_Price_1.Add(_Grid_Tmp, 0, j); LR_1.Text = _PriceTmp.time;
                                j++;
                                Grid_Price_1.Add(new Label { Text = "Green fee (Only)", HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 0, j);
                            }

                            j++;
                            _Grid_Tmp = new Grid();
                            if (_PriceTmp.price.ToString() != "0.0")
                            {
                                if (_PriceTmp.golfer_name == "Package")
                                {
                                    Grid_Price_1.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "(Greenfee+Caddie+Cart)", FontSize = 12, TextColor = Color.FromHex("#ff0000"), HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] } }, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 2) }, 0, j);
                                    j++;
                                }

                                _Grid_Tmp.Add(new Label { Text = _PriceTmp.golfer_name, TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                                _Grid_Tmp.Add(new Label { Text = Function.NumberFormat(_PriceTmp.price.ToString()), TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);
                                Grid_Price_1.Add(_Grid_Tmp, 0, j);
                            }
                            // Setting 1 lets the next new time pass block 2's header test.
                            headToggle = 1;
                        }
                        else if (LR_2.Text == null || _PriceTmp.time == LR_2.Text)
                        {
                            if (headToggle == 1)
                            {
                                j = 0;
                                _Grid_Tmp.Add(new Label { Text = "Night Golf ", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"], Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                                _Grid_Tmp.Add(new Label { Text = _PriceTmp.time, HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, 0);
                                Grid_Price_2.Add(_Grid_Tmp, 0, j); LR_2.Text = _PriceTmp.time;
                                j++;
                                Grid_Price_2.Add(new Label { Text = "Green fee (Only)", HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 0, j);
                            }
                            j++;
                            _Grid_Tmp = new Grid();
                            if (_PriceTmp.price.ToString() != "0.0")
                            {
                                if (_PriceTmp.golfer_name == "Package")
                                {
                                    Grid_Price_2.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "(Greenfee+Caddie+Cart)", FontSize = 12, TextColor = Color.FromHex("#ff0000"), HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] } }, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 2) }, 0, j);
                                    j++;
                                }
                                _Grid_Tmp.Add(new Label { Text = _PriceTmp.golfer_name, TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                                _Grid_Tmp.Add(new Label { Text = Function.NumberFormat(_PriceTmp.price.ToString()), TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);
                                Grid_Price_2.Add(_Grid_Tmp, 0, j);
                            }

                            headToggle = 0;
                        }
                    }
                }
            }

            // Promotion rows start over at grid 0, which writes its header when the flag is 0,
            // however many regular blocks there were. The header tests below (0, 1, 0) mirror the
            // regular ones. k counts rows in column 1 separately from j.
            headToggle = 0;
            // A null promotion list skips this loop, and the regular blocks already drawn are left
            // as they are.
            if (_ListPricePM != null)
            {
                foreach (ws_info_price _PriceTmp in _ListPricePM)
                {
                    Grid _Grid_Tmp = new Grid
                    {
                        RowDefinitions =
                                    {
                                    new RowDefinition(),
                                    new RowDefinition()
                                },
                        ColumnDefinitions =
                                    {
                                    new ColumnDefinition(),
                                    new ColumnDefinition()
                                },
                    };
                    if (_PriceTmp.golfer_name == "Package")
                    {
                        _Check_PromotionMsg = true;
                    }

                    // Blocks are claimed through the LP_ labels, independently of LR_. If the
                    // regular times are A and B and the only promotion time is B, promotion B
                    // lands in grid 0, beside regular A.
                    if (LP_0.Text == null || _PriceTmp.time == LP_0.Text)
                    {
                        if (headToggle == 0)
                        {
                            k = 0;
                            _Grid_Tmp.Add(new Label { Text = "Promotion ", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"], Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                            _Grid_Tmp.Add(new Label { Text = _PriceTmp.time, HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, 0);
                            // Column 1 of the same grid puts this promotion block beside the
                            // regular block with the same index.
                            Grid_Price_0.Add(_Grid_Tmp, 1, k); LP_0.Text = _PriceTmp.time;
                            k++;
                            Grid_Price_0.Add(new Label { Text = "Green fee (Only)", HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, k);
                        }
                        k++;
                        _Grid_Tmp = new Grid();
                        // The same price, Package and skipped-row rules as in the regular loop
                        // apply here, with k in place of j.
                        if (_PriceTmp.price.ToString() != "0.0")
                        {
                            if (_PriceTmp.golfer_name == "Package")
                            {
                                Grid_Price_0.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "(Greenfee+Caddie+Cart)", FontSize = 12, TextColor = Color.FromHex("#ff0000"), HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] } }, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 2) }, 1, k);
                                k++;
                            }
                            _Grid_Tmp.Add(new Label { Text = _PriceTmp.golfer_name, TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                            _Grid_Tmp.Add(new Label { Text = Function.NumberFormat(_PriceTmp.price.ToString()), TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);
                            Grid_Price_0.Add(_Grid_Tmp, 1, k);
                        }
                        headToggle = 1;
                    }
                    else if (LP_1.Text == null || _PriceTmp.time == LP_1.Text)
                    {
                        if (headToggle == 1)
                        {
                            k = 0;
                            _Grid_Tmp.Add(new Label { Text = "Promotion ", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"], Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                            _Grid_Tmp.Add(new Label { Text = _PriceTmp.time, HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, 0);
                            Grid_Price_1.Add(_Grid_Tmp, 1, k); LP_1.Text = _PriceTmp.time;
                            k++;
                            Grid_Price_1.Add(new Label { Text = "Green fee (Only)", HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, k);
                        }
                        k++;
                        _Grid_Tmp = new Grid();
                        if (_PriceTmp.price.ToString() != "0.0")
                        {
                            if (_PriceTmp.golfer_name == "Package")
                            {
                                Grid_Price_1.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "(Greenfee+Caddie+Cart)", FontSize = 12, TextColor = Color.FromHex("#ff0000"), HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] } }, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 2) }, 1, k);
                                k++;
                            }
                            _Grid_Tmp.Add(new Label { Text = _PriceTmp.golfer_name, TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                            _Grid_Tmp.Add(new Label { Text = Function.NumberFormat(_PriceTmp.price.ToString()), TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);
                            Grid_Price_1.Add(_Grid_Tmp, 1, k);
                        }
                        headToggle = 0;
                    }
                    else if (LP_2.Text == null || _PriceTmp.time == LP_2.Text)
                    {
                        if (headToggle == 0)
                        {
                            k = 0;
                            _Grid_Tmp.Add(new Label { Text = "Promotion ", HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"], Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                            _Grid_Tmp.Add(new Label { Text = _PriceTmp.time, HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, 0);
                            Grid_Price_2.Add(_Grid_Tmp, 1, k); LP_2.Text = _PriceTmp.time;
                            k++;
                            Grid_Price_2.Add(new Label { Text = "Green fee (Only)", HorizontalOptions = LayoutOptions.EndAndExpand, FontSize = 12, Style = (Style)Application.Current.Resources["Style_Label_Head"] }, 1, k);
                        }
                        k++;
                        _Grid_Tmp = new Grid();
                        if (_PriceTmp.price.ToString() != "0.0")
                        {
                            if (_PriceTmp.golfer_name == "Package")
                            {
                                Grid_Price_2.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new Label { Text = "(Greenfee+Caddie+Cart)", FontSize = 12, TextColor = Color.FromHex("#ff0000"), HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] } }, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(0, 0, 0, 2) }, 1, k);
                                k++;
                            }

                            _Grid_Tmp.Add(new Label { Text = _PriceTmp.golfer_name, TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.StartAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 0, 0);
                            _Grid_Tmp.Add(new Label { Text = Function.NumberFormat(_PriceTmp.price.ToString()), TextColor = _PriceTmp.golfer_name == "Package" ? Color.FromHex("#ff0000") : Color.FromHex("#000000"), FontSize = 12, HorizontalOptions = LayoutOptions.EndAndExpand, Margin = new Thickness(10, 0, 0, 0) }, 1, 0);
                            Grid_Price_2.Add(_Grid_Tmp, 1, k);
                        }
                        headToggle = 1;
                    }
                }

            }
        }
        catch
        {

        }
    }

    public async Task<List<ws_info_price>> WSInfoPricePromotion(string cbcode, DateTime? date)
    {
        // Returns the promotion prices for the date, or null on any failure; null skips the
        // promotion loop in LoadPrice.
        try
        {
            _URL = string.Format("{0}WSInfoPricePromotion?cbcode={1}&date={2}", Function.GetApi(), cbcode, Function.DateToStr(date));
            _Response = await _Client.GetAsync(_URL);
            return JsonConvert.DeserializeObject<List<ws_info_price>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }
    /// <summary>
    /// Returns the regular prices for the date, or null on any failure. Null skips the regular loop.
    /// </summary>
    public async Task<List<ws_info_price>> WSInfoPriceRegular(string cbcode, DateTime? date)
    {
        try
        {
            _URL = string.Format("{0}WSInfoPriceRegular?cbcode={1}&date={2}", Function.GetApi(), cbcode, Function.DateToStr(date));
            _Response = await _Client.GetAsync(_URL);
            return JsonConvert.DeserializeObject<List<ws_info_price>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }
    void ClearPrice()
    {
        // The LR_ and LP_ labels must go back to null because LoadPrice treats null as a free
        // block. Without this, the old date's times would keep their blocks and new times would
        // match none of them.
        LR_0.Text = null;
        LP_0.Text = null;

        LR_1.Text = null;
        LP_1.Text = null;

        LR_2.Text = null;
        LP_2.Text = null;

        // Clearing the grids removes the previous date's rows, since LoadPrice only adds rows.
        Grid_Price_0.Clear();
        Grid_Price_1.Clear();
        Grid_Price_2.Clear();
    }

    void ClearDialogTeetime()
    {
        // Resets the tee-time area: all five stacks are made visible and emptied, the course
        // buttons are hidden and set back to the default style, and the course label is cleared.
        // Selected_Date then leaves only the first stack visible after loading.
        StackLayout_LoadTeetime_0.IsVisible = true;
        StackLayout_LoadTeetime_1.IsVisible = true;
        StackLayout_LoadTeetime_2.IsVisible = true;
        StackLayout_LoadTeetime_3.IsVisible = true;
        StackLayout_LoadTeetime_4.IsVisible = true;

        Grid_LoadTeetime_0.Clear();
        Grid_LoadTeetime_1.Clear();
        Grid_LoadTeetime_2.Clear();
        Grid_LoadTeetime_3.Clear();
        Grid_LoadTeetime_4.Clear();

        Button_Course_0.IsVisible = false;
        Button_Course_1.IsVisible = false;
        Button_Course_2.IsVisible = false;
        Button_Course_3.IsVisible = false;

        Button_Course_0.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_1.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_2.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_3.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Label_Course.Text = "";
    }
}
