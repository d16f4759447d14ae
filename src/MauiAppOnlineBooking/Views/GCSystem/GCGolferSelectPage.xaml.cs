/*
 * Collects the golfers for each tee time chosen earlier and turns them into booking rows for the
 * rentals page. The constructor fetches the golfer types and prices of every tee time, blocking
 * until each reply arrives. It fills five slot pickers per tee time and shows only as many slots
 * as that tee time's maximum. Choosing a type that needs verification reveals a member ID row; its
 * Check button asks the course API to verify the ID and, on success, locks the entry and keeps the
 * reply's qid in its ClassId. Continue requires every such entry to be locked and each tee time to
 * reach its minimum, then hands the rows on through Function and pushes GCRentPage. Controls are
 * found by names built from the tee time index x and the slot index i.
 */
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;

namespace MauiAppOnlineBooking.Views.GCSystem;

/// <summary>
/// Golfer step of a booking: up to five golfer slots for each of the (at most two) tee times chosen
/// on GCBookingPage, each with a golfer type and, for a type that must be verified, a member ID.
/// </summary>
public partial class GCGolferSelectPage : ContentPage
{
    private readonly HttpClient _Client = new HttpClient();
    /// <summary>
    /// Overwritten by every API method below, as is _URL, so both hold only the latest call's
    /// values.
    /// </summary>
    private HttpResponseMessage _Response = new HttpResponseMessage();
    private string _URL = "";
    private Function _Functions = new Function();
    private string _Golfer_Type_Select = "";
    /// <summary>
    /// Clicked_Check assigns it the result of WSMemberVerify, which also sets it itself, so a
    /// failed call leaves it null.
    /// </summary>
    ms_rt ms_rt = new ms_rt();
    /// <summary>
    /// Index x here matches index x of _ListPriceTime and the x in the control names.
    /// </summary>
    List<teetime_set> _ListTeetime = new List<teetime_set>();
    // The golfer types of tee time x, in the order of its pickers' items.
    List<List<ws_price_time>> _ListPriceTime = new List<List<ws_price_time>>();

    public GCGolferSelectPage()
    {
        InitializeComponent();
        _ListTeetime = Function.GetSelectTeetime();
        for (short x = 0; x < _ListTeetime.Count; x++)
        {
            // A failed request gives null, which becomes an empty list, so that tee time has no
            // types to pick.
            List<ws_price_time> _ListPrice = GetMinMaxDateTime(Function.GetGolfCourseCodeCurrent(), Function.DateToDate(Function.QidTeetimeToDate(_ListTeetime[x].qid)), _ListTeetime[x].time).Result ?? new List<ws_price_time>();
            // The picker items are built from _ListPrice in the same order, so a picker's
            // SelectedIndex also indexes _ListPriceTime[x].
            List<ms_new_list> _ListType = _ListPrice.Select(p => new ms_new_list { id = p.golfer_id, text = p.golfer_name + " (" + Function.NumberFormat(p.price) + ")" }).ToList();
            // With no rows FirstOrDefault gives 0, so every slot of that tee time is hidden and
            // its label reads "Golfers 0-0".
            int max = _ListPrice.Select(p => p.golfer_max).FirstOrDefault();
            _ListPriceTime.Add(_ListPrice);

            (FindByName("StackLayout_Teetime_" + x) as StackLayout).IsVisible = true;
            (FindByName("Label_Teetime_" + x) as Label).Text = Function.QidTeetimeToDate(_ListTeetime[x].qid) + " " + _ListTeetime[x].time + "(" + _ListTeetime[x].coruse + ")  Golfers " + _ListPrice.Select(p => p.golfer_min).FirstOrDefault() + "-" + max;
            // Slots past the tee time's maximum stay hidden, so they are not golfers.
            for (short i = 0; i <= 4; i++)
            {
                (FindByName("StackLayout_SubGolfer_" + x + "_" + i) as StackLayout).IsVisible = i < max;
                (FindByName("Picker_TypeGolfer_" + x + "_" + i) as Picker).ItemsSource = _ListType;
            }
        }
    }

    private async void Tap_PopAsync(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    /// <summary>
    /// Shows the member ID row only for a golfer type whose golfer_verify is "Y". The ClassId
    /// "SelectedIndexChanged_Golfer_Type_x_i" names the slot in parts 3 and 4.
    /// </summary>
    private void SelectedIndexChanged_Golfer_Type(object sender, EventArgs e)
    {
        var picker = (Picker)sender;
        // For a ClassId of "SelectedIndexChanged_Golfer_Type_1_3", part 3 is "1" (tee time) and
        // part 4 is "3" (slot).
        var x = picker.ClassId.Split('_')[3];
        var i = picker.ClassId.Split('_')[4];
        (FindByName("StackLayout_Verify_" + x + "_" + i) as StackLayout).IsVisible = _ListPriceTime[short.Parse(x)][picker.SelectedIndex].golfer_verify == "Y";
    }

    /// <summary>
    /// One ws_book_time a golfer, tee time by tee time so each tee time's rows stay together, then
    /// the rentals step. A slot with no type chosen is no golfer.
    /// </summary>
    private async void Clicked_Continue(object sender, EventArgs e)
    {
        List<ws_book_time> _ListBookTime = new List<ws_book_time>();
        // A missing profile becomes an empty one, so bookname is a single space and phone and
        // email are null in every row.
        rt_register_get _Profile = await GetProfile(Function.GetMSIndividualQid()) ?? new rt_register_get();
        string ip = await _Functions.GetIPForField();

        for (short x = 0; x < _ListTeetime.Count; x++)
        {
            // Counts only the golfers of tee time x, and is checked against that tee time's
            // minimum after the slot loop.
            short count = 0;
            for (short i = 0; i <= 4; i++)
            {
                Picker Picker_TypeGolfer = FindByName("Picker_TypeGolfer_" + x + "_" + i) as Picker;
                Entry Entry_Verify_Member = FindByName("Entry_Verify_Member_" + x + "_" + i) as Entry;
                // Hidden slots and slots with no type picked are skipped, not rejected.
                if (!(FindByName("StackLayout_SubGolfer_" + x + "_" + i) as StackLayout).IsVisible || Picker_TypeGolfer.SelectedIndex < 0)
                    continue;

                // SelectedIndex can index this list because the constructor built the picker items
                // from it in the same order.
                ws_price_time _Type = _ListPriceTime[x][Picker_TypeGolfer.SelectedIndex];
                bool verify = _Type.golfer_verify == "Y";
                // A verified entry is disabled by Clicked_Check.
                if (verify && Entry_Verify_Member.IsEnabled)
                {
                    // Returning here drops every row collected so far, since the list is local;
                    // nothing reaches Function until all checks pass.
                    await DisplayAlert("Message", "Please check the member ID first", "OK");
                    return;
                }
                // golfer_name is the picker text, which is the name plus the price, not the bare
                // name; verify_id is the qid that Clicked_Check stored in the entry's ClassId.
                _ListBookTime.Add(new ws_book_time()
                {
                    rt_register_qid = Function.GetMSIndividualQid(),
                    qid = _ListTeetime[x].qid,
                    golfer_id = _Type.golfer_id,
                    golfer_name = ((ms_new_list)Picker_TypeGolfer.SelectedItem).text,
                    member_id = verify ? Entry_Verify_Member.Text : "",
                    verify_id = verify ? Entry_Verify_Member.ClassId : "",
                    bookname = _Profile.firstName + " " + _Profile.lastName,
                    phone = _Profile.mobilePhone,
                    email = _Profile.email,
                    price = _Type.price,
                    ip = ip,
                    remark = ""
                });
                count++;
            }
            // count == 0 is tested first, so [0] is only read when a type was picked, which means
            // the list has rows. With golfer_min 2 and one slot filled, the alert names the tee
            // time and nothing is stored.
            if (count == 0 || count < _ListPriceTime[x][0].golfer_min)
            {
                await DisplayAlert("Message", "Select golfers: " + (FindByName("Label_Teetime_" + x) as Label).Text, "OK");
                return;
            }
        }

        // Stored for the next page to read; this line is only reached when every tee time passed
        // its checks.
        Function.SetSelectListBookTime(_ListBookTime);
        await Navigation.PushAsync(new GCRentPage());
    }

    //================== Member Verify =================
    private async void Clicked_Check(object sender, EventArgs e)
    {
        // Split on '_', parts 2 and 3 of the button's ClassId are the tee time index x and the
        // slot index i used in the control names.
        var classId = ((Button)sender).ClassId;
        #pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
        Entry Entry_Verify_Member = FindByName("Entry_Verify_Member_" + classId.Split('_')[2] + "_" + classId.Split('_')[3]) as Entry;
        Image Image_Verify_Success = FindByName("Image_Verify_Success_" + classId.Split('_')[2] + "_" + classId.Split('_')[3]) as Image;
        Image Image_Verify_Error = FindByName("Image_Verify_Error_" + classId.Split('_')[2] + "_" + classId.Split('_')[3]) as Image;
        #pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.

        // An empty ID only moves the focus; no request is made.
        if (string.IsNullOrEmpty(Entry_Verify_Member.Text))
        {
            Entry_Verify_Member.Focus();
        }
        else
        {
            // A disabled entry was already verified, so pressing Check again does nothing.
            if (!Entry_Verify_Member.IsEnabled)
                return;

            // The current entry is still enabled, so it never matches itself; only another,
            // already verified slot with the same text yields a message.
            string msg = CheckMemberIDAlready(Entry_Verify_Member.Text);
            if (string.IsNullOrEmpty(msg))
            {
                // The verify call is awaited, so the page answers meanwhile. The date is the tee
                // time's own, from its qid.
                ms_rt = await WSMemberVerify(Function.GetGolfCourseCodeCurrent(), Function.QidTeetimeToDate(_ListTeetime[short.Parse(classId.Split('_')[2])].qid), Entry_Verify_Member.Text);
                // Null means the request or the JSON parsing failed; the error image shows, but no
                // message.
                if (ms_rt != null)
                {
                    // Success needs both an empty error and a non-empty success text; anything
                    // else shows the reply's error.
                    if (string.IsNullOrEmpty(ms_rt.error) && !string.IsNullOrEmpty(ms_rt.success))
                    {
                        // The disabled state is what Clicked_Continue and CheckMemberIDAlready
                        // read as verified.
                        Entry_Verify_Member.BackgroundColor = (Color)Application.Current.Resources["color_disable"];
                        Entry_Verify_Member.IsEnabled = false;
                        // The reply's qid is kept as the golfer's verify_id.
                        Entry_Verify_Member.ClassId = ms_rt.qid;
                        Image_Verify_Error.IsVisible = false;
                        Image_Verify_Success.IsVisible = true;
                    }
                    else
                    {
                        // Not awaited, so the images switch while the alert is still open.
                        DisplayAlert("Message", ms_rt.error, "Close");
                        Image_Verify_Success.IsVisible = false;
                        Image_Verify_Error.IsVisible = true;
                    }
                }
                else
                {
                    Image_Verify_Success.IsVisible = false;
                    Image_Verify_Error.IsVisible = true;
                }
            }
            else
            {
                DisplayAlert("Message", msg, "Close");
            }
        }
    }

    private void Clicked_Clear(object sender, EventArgs e)
    {
        var classId = ((Button)sender).ClassId;
        #pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
        Entry Entry_Verify_Member = FindByName("Entry_Verify_Member_" + classId.Split('_')[2] + "_" + classId.Split('_')[3]) as Entry;
        Image Image_Verify_Success = FindByName("Image_Verify_Success_" + classId.Split('_')[2] + "_" + classId.Split('_')[3]) as Image;
        Image Image_Verify_Error = FindByName("Image_Verify_Error_" + classId.Split('_')[2] + "_" + classId.Split('_')[3]) as Image;
        #pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.

        Entry_Verify_Member.Text = "";
        // Re-enabling the entry makes Clicked_Continue refuse the slot until a new check. The old
        // ClassId stays, but that check overwrites it before it can be used.
        Entry_Verify_Member.IsEnabled = true;
        Image_Verify_Success.IsVisible = false;
        Image_Verify_Error.IsVisible = false;
        Entry_Verify_Member.BackgroundColor = (Color)Application.Current.Resources["DefaultColor"];
    }

    #region API
    public async Task<List<ws_price_time>> GetMinMaxDateTime(string cbcode, DateTime date, string time)
    {
        try
        {
            // The date goes out through Function.DateToStr; time is passed as the tee time's own
            // text.
            _URL = string.Format("{0}WSPriceDateTime?cbcode={1}&date={2}&time={3}"
            , Function.GetApi(), cbcode, Function.DateToStr(date), time);

            // .Result blocks the calling thread on the request; any failure returns null.
            _Response = _Client.GetAsync(_URL).Result;
            // One row a golfer type; golfer_min and golfer_max are the tee time's, read from the
            // first row.
            return JsonConvert.DeserializeObject<List<ws_price_time>>
            (Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }

    public async Task<ms_rt> WSMemberVerify(string cbcode, string date, string member_id)
    {
        try
        {
            _URL = string.Format("{0}WSMemberVerify?cbcode={1}&date={2}&member_id={3}"
            , Function.GetApi(), cbcode, date, member_id);

            // Awaited, unlike the .Result calls of the other two methods.
            _Response = await _Client.GetAsync(_URL);
            string clear_str = await _Response.Content.ReadAsStringAsync();

            clear_str = Function.ClearJsonString(clear_str);
            // Also written to the page's ms_rt field before being returned.
            ms_rt = JsonConvert.DeserializeObject<ms_rt>(clear_str);

            return ms_rt;
        }
        catch
        {
            return null;
        }
    }

    public async Task<rt_register_get> GetProfile(string qid)
    {
        try
        {
            // Profiles come from GetApiFix, not from GetApi, which the other two calls use.
            _URL = string.Format("{0}RTRegister?qid={1}", Function.GetApiFix(), qid);
            // Blocks the calling thread, like GetMinMaxDateTime; any failure returns null, which
            // Clicked_Continue replaces with an empty profile.
            _Response = _Client.GetAsync(_URL).Result;
            return JsonConvert.DeserializeObject<rt_register_get>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }
    #endregion

    public string CheckMemberIDAlready(string member_id)
    {
        try
        {
            // Covers x 0 to 1 and i 0 to 9, more names than the page builds; a name that does not
            // exist gives a null picker, which the null test below skips.
            for (short x = 0; x <= 1; x++)
            {
                for (short i = 0; i <= 9; i++)
                {
                    #pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
                    Picker Picker_TypeGolfer = FindByName("Picker_TypeGolfer_" + x.ToString() + "_" + i.ToString()) as Picker;
                    StackLayout StackLayout_SubGolfer = FindByName("StackLayout_SubGolfer_" + x.ToString() + "_" + i.ToString()) as StackLayout;
                    #pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.

                    if (Picker_TypeGolfer != null && StackLayout_SubGolfer.IsVisible && Picker_TypeGolfer.SelectedIndex >= 0)
                    {
                        // Only slots whose chosen type id is "MEM" are compared; the id is also
                        // left in _Golfer_Type_Select.
                        _Golfer_Type_Select = ((ms_new_list)Picker_TypeGolfer.SelectedItem).id;
                        if (_Golfer_Type_Select.Equals("MEM"))
                        {
                            var Entry_Verify_Member = FindByName("Entry_Verify_Member_" + x.ToString() + "_" + i.ToString()) as Entry;
                            // An exact, case-sensitive match, and only against entries already
                            // verified and therefore disabled.
                            if (Entry_Verify_Member.Text.Equals(member_id) && (!Entry_Verify_Member.IsEnabled) )
                            {
                                return "ID Already";
                            }
                        }
                    }
                }
            }
            return "";
        }
        catch
        {
            // Any exception is reported as no duplicate.
            return "";
        }
    }

}
