/*
 * Runs a golf tee-time booking page. Picking or refreshing a date resets the page, fetches the
 * booking limit, day type and regular and promotion prices, then loads the tee-time list. The
 * list's frames report taps back to OnTappTeetime. Selections are kept as frame ClassId strings in
 * _AlTeetime, with _MaximumBook_Count as the on-screen counter that must stay in step with it.
 * Continue turns each selected string into a teetime_set, stores the list through Function and
 * moves to the golfer selection page. Each HTTP helper reuses the _URL and _Response fields and
 * the shared _Client, and swallows failures into a fallback value.
 */
using System.Collections;
using Newtonsoft.Json;
using Master.Api;
using Master.Functions;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCBookingPage : ContentPage
{
    public GCBookingPage()
    {
        InitializeComponent();
        // InitializeComponent has already assigned the named XAML elements, so the logo, name
        // label, date picker and course buttons can be set here.
        Image_Logo.Source = Function.GetLogoCompanyCourseImage();
        Label_name_course.Text = Function.GetCompanyName();
        // Past dates cannot be picked, because the minimum is the moment the page is built.
        DatePicker_teetime.MinimumDate = DateTime.Now;
        SetButtonStyles("Style_Button_Course_Default");
    }
    /// <summary>
    /// Shared by every API helper below, so one client serves all requests from this page.
    /// </summary>
    private readonly HttpClient _Client = new HttpClient();
    /// <summary>
    /// Counts the selected tee times for the label. It goes up and down with _AlTeetime in
    /// OnTappTeetime and is reset to 0 by SetIndividualMaximumBook on each date change.
    /// </summary>
    private short _MaximumBook_Count;
    private HttpResponseMessage _Response = new HttpResponseMessage();
    private string _URL = "";
    /// <summary>
    /// Sent unchanged as book_status in every tee-time request from Selected_Date.
    /// </summary>
    private string _Book_Status = "A";
    /// <summary>
    /// Upper bound on selections. It comes from IndividualMaximumBook, which falls back to 2 when
    /// the request or the parse fails.
    /// </summary>
    private short _MaximumBook;

    /// <summary>
    /// Holds the ClassId strings of the selected frames. SetSelectTeetime splits each on '_' into
    /// qid, time and course, so each entry needs at least three parts.
    /// </summary>
    ArrayList _AlTeetime = new ArrayList();
    List<teetime_set> _ListTeetime = new List<teetime_set>();
    teetime_set _Teetime = new teetime_set();
    private void Tap_PopAsync(object sender, EventArgs e)
    {
        // The navigation is not awaited. The tab bar is shown again and the booking-in-page marker
        // is cleared, so OnAppearing treats the next visit as a tab visit.
        Shell.Current.GoToAsync("//tab_home");
        Shell.SetTabBarIsVisible(this, true);
        Function.SetBookingInPage("");
    }

    //================== SelectDate_Teetime =================
    private async void DateSelected_Date(object sender, DateChangedEventArgs e)
    {
        // Selected_Date is async void, so this handler returns before the reload finishes.
        Selected_Date();
    }

    private async void Refreshing_Teetime(object sender, EventArgs e)
    {
        await Task.Delay(1000);
        Selected_Date();
        // Selected_Date is not awaited, so the refresh spinner stops once that method reaches its
        // first await, not when the tee times have loaded.
        RefreshView_Teetime.IsRefreshing = false;
    }

    private async void Selected_Date()
    {
        Label_Date.Text = Function.DateToStr(DatePicker_teetime.Date);
        ClearDialogTeetime();
        // The booking limit is fetched synchronously here, and the counter is set back to 0 before
        // the selection list is emptied on the next line, so the two stay consistent.
        SetIndividualMaximumBook();
        _AlTeetime.Clear();
        StackLayout_Emtry_Teetime.IsVisible = true;
        // If the day-type request fails, WSDayType returns an empty string and the label shows
        // "()".
        Label_WSDayType.Text = ($"({await WSDayType(DatePicker_teetime.Date)})");
        ShowLoadingTeetime();
        await Task.Delay(100);
        // ClearPrice must run before LoadPrice, because LoadPrice treats a null LR_/LP_ label as a
        // free price block. Labels left over from the previous date would send rows to the wrong
        // blocks.
        ClearPrice();
        // LoadPrice is async void and is not awaited, so prices fill in alongside the tee-time
        // load below.
        LoadPrice();
        await LoadTeetime(Function.GetGolfCourseCodeCurrent(), DatePicker_teetime.Date, _Book_Status);
        // ClearDialogTeetime made all five tee-time panels visible, so once loading ends only
        // panel 0 is left showing.
        SetTeetimeVisibility(true, false, false, false, false);
    }

    private void Clicked_Continue(object sender, EventArgs e)
    {
        // Continue proceeds only when at least one tee time is selected. Otherwise an alert is
        // shown and nothing is stored.
        if (_AlTeetime.Count > 0)
        {
            SetSelectTeetime();
            StackLayout_Emtry_Teetime.IsVisible = false;
        }
        else
        {
            DisplayAlert("Message", "Select Teetime", "OK");
        }
    }

    //================== SelectTeetime =================
    private void OnTappTeetime(object sender, EventArgs e)
    {
        // The frame's ClassId is the selection key, and its style class records whether it is
        // free, booked, selected or disabled.
        var row = (Frame)sender;
        var value = row.ClassId;

        try
        {
            // The key is removed first; ArrayList.Remove does nothing when the key is absent. A
            // tap on a selected frame then only has to restyle it and decrement the counter, and a
            // tap on a free frame cannot add a duplicate.
            _AlTeetime.Remove(value);
            // Both free and already-booked styles count as selectable. Style.Class must be set on
            // those resource styles for these comparisons to match.
            if (row.Style.Class == "Style_Booking_Default" || row.Style.Class == "Style_Booking_Book")
            {
                // The count is checked after the removal. For example, with a limit of 2 and two
                // frames already selected, a third tap gives 2 < 2 as false and shows the alert.
                if (_AlTeetime.Count < _MaximumBook )
                {
                    _AlTeetime.Add(value);
                    _MaximumBook_Count++;
                    Label_Booking_Select_Count.Text = _MaximumBook_Count.ToString();
                    row.Style = (Style)Application.Current.Resources["Style_Booking_Select"];
                }
                else
                {
                    DisplayAlert("Message", "Out of limited", "Close");
                }
            }
            else if (!(row.Style.Class == "Style_Booking_Disable"))
            {
                // Reached only for a frame in the selected style. Its key was already removed
                // above, and it goes back to the default style even if it started as booked.
                _MaximumBook_Count--;
                Label_Booking_Select_Count.Text = _MaximumBook_Count.ToString();
                row.Style = (Style)Application.Current.Resources["Style_Booking_Default"];
            }
        }
        catch { }
    }

    private void Clicked_Course(object sender, EventArgs e)
    {
        var row = (Button)sender;
        // The course number is the third '_' part of the button's ClassId; for example
        // "Button_Course_2" gives 2. A ClassId with fewer parts throws here.
        var id = short.Parse(row.ClassId.Split('_')[2]);

        var StackLayout_LoadTeetime = FindByName("StackLayout_LoadTeetime_" + id) as StackLayout;
        var Button_Course = FindByName("Button_Course_" + id) as Button;

        Button_Course_0.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_1.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_2.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        Button_Course_3.Style = (Style)Application.Current.Resources["Style_Button_Course_Default"];
        // Only course "1" gets the Night Golf suffix in the header.
        Label_Course.Text = Button_Course.Text == "1" ? "Course " + Button_Course.Text + " (Night Golf)" : "Course " + Button_Course.Text;

        row.Style = (Style)Application.Current.Resources["Style_Button_Course_Select"];

        // All five panels are hidden and then only the panel matching the tapped course is shown.
        SetTeetimeVisibility(false, false, false, false, false);
        StackLayout_LoadTeetime.IsVisible = true;

    }

    //================ Get Data Teetime ======================
    public void ShowLoadingTeetime()
    {
        StackLayout_Status_Loading.IsVisible = true;
        ActivityIndicator_LoadingTeetime.IsVisible = true;
        Label_DataNotFound.IsVisible = false;
    }

    /// <summary>
    /// Builds the tee-time query from the current API base, course code, formatted date and booking
    /// status. GCTeetimeList.Load receives this page and OnTappTeetime as the tap handler.
    /// </summary>
    public async Task LoadTeetime(string cbcode, DateTime? date, string book_status)
    {
        _URL = string.Format("{0}WSTeetimeGet?cbcode={1}&date={2}&book_status={3}"
        , Function.GetApi(), cbcode, Function.DateToStr(date), book_status);
        await GCTeetimeList.Load(this, _URL, OnTappTeetime);
    }

    public async void SetSelectTeetime()
    {
        // The list is rebuilt from _AlTeetime on every Continue, so repeated taps do not pile up
        // earlier entries.
        _ListTeetime.Clear();
        try
        {
            foreach (string value in _AlTeetime)
            {
                _Teetime = new teetime_set();
                // Each part comes from splitting the ClassId on '_'; for example "A_B_C" gives qid
                // "A", time "B" and coruse "C". A key with fewer than three parts throws into the
                // catch below.
                _Teetime.qid = value.Split('_')[0];
                _Teetime.time = value.Split('_')[1];
                _Teetime.coruse = value.Split('_')[2];
                _ListTeetime.Add(_Teetime);
            }
            Function.SetSelectTeetime(_ListTeetime);

            // Navigation is not awaited, so only failures thrown before this point reach the
            // catch.
            Shell.Current.GoToAsync("GCGolferSelectPage");
        }
        catch
        {
            // After the alert, the whole date is reloaded, which also clears the current
            // selection.
            await DisplayAlert("Message", "An error has occurred. Please try again.", "Close");
            Selected_Date();
        }

    }

    #region API
    /// <summary>
    /// Every helper in this region blocks on GetAsync(...).Result and then awaits only the body
    /// read, so the calling thread waits for the response.
    /// </summary>
    public async Task<string> WSDayType(DateTime? date)
    {
        try
        {
            _URL = string.Format("{0}WSDayType?date={1}"
            , Function.GetApi(), Function.DateToStr(date));

            _Response = _Client.GetAsync(_URL).Result;
            ws_day_type day_type =
            JsonConvert.DeserializeObject<ws_day_type>
            (Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));

            // A null result from deserialization throws here and is caught, so the caller gets an
            // empty string.
            return day_type.day_type;
        }
        catch
        {
            return "";
        }

    }

    public async Task<short> IndividualMaximumBook()
    {
        try
        {
            _URL = string.Format("{0}IndividualMaximumBook"
            , Function.GetApi());

            _Response = _Client.GetAsync(_URL).Result;
            // The raw body is parsed as a short without ClearJsonString. A body such as "4" gives
            // 4, and any non-numeric or out-of-range text falls into the catch.
            return short.Parse(await _Response.Content.ReadAsStringAsync());
        }
        catch
        {
            // 2 is the fallback limit used whenever the request or the parse fails.
            return 2;
        }
    }

    #region :Date Promotion and Regular
    /// <summary>
    /// Returns null on any failure, so callers must null-check the result.
    /// </summary>
    public async Task<ms_golfer_price> MSGolferPrice(string date, string time, string golfer_id)
    {
        try
        {
            _URL = string.Format("{0}MSGolferPrice?date={1}&time={2}&golfer_id={3}"
            , Function.GetApi(), date, time, golfer_id);

            _Response = _Client.GetAsync(_URL).Result;
            return JsonConvert.DeserializeObject<ms_golfer_price>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Promotion and regular prices use the same row type and the same null-on-failure rule, and
    /// LoadPrice checks both for null.
    /// </summary>
    public async Task<List<ws_info_price>> WSInfoPricePromotion(string cbcode, DateTime? date)
    {
        try
        {
            _URL = string.Format("{0}WSInfoPricePromotion?cbcode={1}&date={2}"
            , Function.GetApi(), cbcode, Function.DateToStr(date));

            _Response = _Client.GetAsync(_URL).Result;
            return JsonConvert.DeserializeObject<List<ws_info_price>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }

    public async Task<List<ws_info_price>> WSInfoPriceRegular(string cbcode, DateTime? date)
    {
        try
        {
            _URL = string.Format("{0}WSInfoPriceRegular?cbcode={1}&date={2}"
            , Function.GetApi(), cbcode, Function.DateToStr(date));

            _Response = _Client.GetAsync(_URL).Result;
            return JsonConvert.DeserializeObject<List<ws_info_price>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }

    public async Task<string> GetPromotionMsg(string cbcode)
    {
        try
        {
            _URL = string.Format("{0}GetPromotionMsg?cbcode={1}"
            , Function.GetApi(), cbcode);

            _Response = _Client.GetAsync(_URL).Result;
            // Returns the cleaned body text as is, without JSON deserialization.
            return Function.ClearJsonString(await _Response.Content.ReadAsStringAsync());
        }
        catch
        {
            return null;
        }
    }
    #endregion
    #endregion

    //=============== All Function ===================
    #region :All Function
    async void LoadPrice()
    {
        try
        {
            // Both lists are fetched one after the other for the current course and the picked
            // date. Either one may be null if its request failed.
            List<ws_info_price> _ListPriceRegular = await WSInfoPriceRegular(Function.GetGolfCourseCodeCurrent(), DatePicker_teetime.Date);
            List<ws_info_price> _ListPrice = await WSInfoPricePromotion(Function.GetGolfCourseCodeCurrent(), DatePicker_teetime.Date);
            // i is the regular-price row counter and j the promotion one. AddPriceRow sets the
            // counter back to 0 whenever it draws a block head, so each grid starts at row 0.
            short i = 0;
            short j = 0;
            short headToggle = 1;

            if (_ListPriceRegular != null)
            {
                if (_ListPriceRegular.Count > 0 )
                {
                    // Each row goes to the first block whose time label is still null or already
                    // holds its time, so up to three distinct times fill Grid_Price_0 to 2 in
                    // order of arrival. A fourth distinct time matches no branch and is skipped.
                    foreach (ws_info_price info in _ListPriceRegular)
                    {
                        if (LR_0.Text == null || info.time == LR_0.Text)
                        {
                            // headToggle flips between blocks so that showHead is true only on
                            // the first row of each new block; e.g. the first time gives
                            // headToggle == 1, draws the head and then sets headToggle = 0.
                            i = AddPriceRow(Grid_Price_0, LR_0, info, 0, i, headToggle == 1, "Night Golf ");
                            headToggle = 0;
                        }
                        else if (LR_1.Text == null || info.time == LR_1.Text)
                        {
                            i = AddPriceRow(Grid_Price_1, LR_1, info, 0, i, headToggle == 0, "Night Golf ");
                            headToggle = 1;
                        }
                        else if (LR_2.Text == null || info.time == LR_2.Text)
                        {
                            i = AddPriceRow(Grid_Price_2, LR_2, info, 0, i, headToggle == 1, "Night Golf ");
                            headToggle = 0;
                        }
                    }
                }
                else
                {
                    // With an empty regular list headToggle is 0, so the first promotion block,
                    // which tests headToggle == 0, still draws its head.
                    headToggle = 0;
                }
            }

            // Promotion rows use column 1 and their own row counter j, next to the regular rows in
            // column 0 of the same grid. headToggle starts at 0 whatever the regular rows left, so the
            // first promotion block, which tests headToggle == 0, draws its head.
            headToggle = 0;
            if ( _ListPrice !=null)
            {
                // Promotion blocks are claimed by order of arrival as well, so Grid_Price_0 pairs
                // the first regular time with the first promotion time, whether or not the two
                // times match.
                foreach (ws_info_price info in _ListPrice)
                {
                    if (LP_0.Text == null || info.time == LP_0.Text)
                    {
                        j = AddPriceRow(Grid_Price_0, LP_0, info, 1, j, headToggle == 0, "Promotion ");
                        headToggle = 1;
                    }
                    else if (LP_1.Text == null || info.time == LP_1.Text)
                    {
                        j = AddPriceRow(Grid_Price_1, LP_1, info, 1, j, headToggle == 1, "Promotion ");
                        headToggle = 0;
                    }
                    else if (LP_2.Text == null || info.time == LP_2.Text)
                    {
                        j = AddPriceRow(Grid_Price_2, LP_2, info, 1, j, headToggle == 0, "Promotion ");
                        headToggle = 1;
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Adds one price row to column column of Grid_Price and returns the last grid row used, and
    /// the caller passes that back in for the next call. With a head, rows 0 and 1 hold the head
    /// and "Green fee (Only)", and the price lands on row 2, so 2 is returned.
    /// </summary>
    private short AddPriceRow(Grid Grid_Price, Label Label_Time, ws_info_price info, int column, short row, bool showHead, string headText)
    {
        Grid Grid_Details = new Grid();
        Grid_Details.RowDefinitions.Add(new RowDefinition { });
        Grid_Details.RowDefinitions.Add(new RowDefinition { });
        Grid_Details.ColumnDefinitions.Add(new ColumnDefinition { });
        Grid_Details.ColumnDefinitions.Add(new ColumnDefinition { });

        if (showHead)
        {
            // Drawing a head restarts the block at row 0, whatever counter the caller passed in.
            row = 0;
            Grid_Details.Add(new Label()
            {
                Text = headText,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = 12,
                Style = (Style)Application.Current.Resources["Style_Label_Head"],
                Margin = new Thickness(10, 0, 0, 0)
            }, 0, 0);
            Grid_Details.Add(new Label()
            {
                Text = info.time,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 12,
                Style = (Style)Application.Current.Resources["Style_Label_Head"]
            }, 1, 0);
            Grid_Price.Add(Grid_Details, column, row);
            // Setting the time label claims this block for info.time, so later rows with that time
            // match it in LoadPrice.
            Label_Time.Text = info.time;
            row++;
            Grid_Price.Add(new Label()
            {
                Text = "Green fee (Only)",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = 12,
                Style = (Style)Application.Current.Resources["Style_Label_Head"]
            }, column, row);
        }
        // The row advances before the price check, so a skipped zero price still leaves an empty
        // grid row.
        row++;
        Grid_Details = new Grid();
        // The check compares the price's string form with "0.0", so only a price that prints
        // exactly that way is left out.
        if (info.price.ToString() != "0.0")
        {
            Color textColor = info.golfer_name == "Package" ? Color.FromArgb("#ff0000") : Color.FromArgb("#000000");
            // Package rows get an extra red caption line above them, which uses up one more grid
            // row before the price row.
            if (info.golfer_name == "Package")
            {
                Grid_Price.Add(new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 2),
                    Children =
                    {
                        new Label()
                        {
                            Text = "(Greenfee+Caddie+Cart)",
                            FontSize = 12,
                            TextColor = Color.FromArgb("#ff0000"),
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            Style = (Style)Application.Current.Resources["Style_Label_Head"]
                        }
                    }
                }, column, row);
                row++;
            }

            Grid_Details.Add(new Label()
            {
                Text = info.golfer_name,
                FontSize = 12,
                TextColor = textColor,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            }, 0, 0);

            Grid_Details.Add(new Label()
            {
                Text = Function.NumberFormat(info.price.ToString()),
                FontSize = 12,
                TextColor = textColor,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0, 0, 0)
            }, 1, 0);
            Grid_Price.Add(Grid_Details, column, row);
        }
        return row;
    }

    /// <summary>
    /// Nulling the six time labels marks every price block as unclaimed for the next LoadPrice.
    /// </summary>
    private void ClearPrice()
    {
        LR_0.Text = null;
        LP_0.Text = null;
        LR_1.Text = null;
        LP_1.Text = null;
        LR_2.Text = null;
        LP_2.Text = null;
        Grid_Price_0.Clear();
        Grid_Price_1.Clear();
        Grid_Price_2.Clear();
    }

    /// <summary>
    /// There is no await inside; .Result blocks until the limit arrives, and any failure leaves the
    /// previous limit and labels untouched.
    /// </summary>
    public async void SetIndividualMaximumBook()
    {
        try
        {
            _MaximumBook_Count = 0;
            _MaximumBook = IndividualMaximumBook().Result;
            Label_Booking_Select_Count.Text = "0";
            Label_MaximumBooking.Text = ($"(Maximum {_MaximumBook})");
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns the tee-time area to its empty state: all five panels are visible with cleared
    /// grids, and the four course buttons are hidden and unstyled.
    /// </summary>
    private void ClearDialogTeetime()
    {
        try
        {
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
        catch
        {

        }
    }
    private void SetButtonStyles(string styleKey)
    {
        var style = (Style)Application.Current.Resources[styleKey];
        Button_Course_0.Style = style;
        Button_Course_1.Style = style;
        Button_Course_2.Style = style;
        Button_Course_3.Style = style;
    }

    /// <summary>
    /// Each flag sets the visibility of the panel with the same index, from 0 to 4.
    /// </summary>
    private void SetTeetimeVisibility(bool v0, bool v1, bool v2, bool v3, bool v4)
    {
        StackLayout_LoadTeetime_0.IsVisible = v0;
        StackLayout_LoadTeetime_1.IsVisible = v1;
        StackLayout_LoadTeetime_2.IsVisible = v2;
        StackLayout_LoadTeetime_3.IsVisible = v3;
        StackLayout_LoadTeetime_4.IsVisible = v4;
    }

    #endregion

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // When the booking-in-page marker is "button", the nav bar is shown and the tab bar
        // hidden; any other value gives the reverse.
        Shell.SetNavBarIsVisible(this, Function.GetBookingInPage() == "button");
        Shell.SetTabBarIsVisible(this, Function.GetBookingInPage() != "button");
    }
    /// <summary>
    /// Returning true consumes the hardware back button, so leaving the page goes through
    /// Tap_PopAsync instead.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }
}
