/*
 * Lets a signed-in user view and edit their profile against a remote API. Construction calls
 * Start, which fills the email field, loads the nationality list and then fetches the saved
 * profile by its stored qid. The nationality list must be loaded first, because the profile's
 * nationality is matched against it to pick a row. On OK, the inputs are checked in order and the
 * details are posted to RTRegister while a loading popup shows; every outcome closes that popup.
 * The HTTP client, last response, URL and popup are fields shared by all calls.
 */
using Master.Api;
using MauiAppOnlineBooking.Interfaces;
using MauiAppOnlineBooking.ViewModels;
using MauiAppOnlineBooking.Views.Addition;
using Master.Functions;
using Newtonsoft.Json;
using System.Text;
using static System.Net.Mime.MediaTypeNames;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCEditProfilePage : ContentPage
{
    IPopupService popupService;
    /// <summary>
    /// Replaced on each OK press; EditProfile closes whichever instance this field holds, so it
    /// must be the one just shown.
    /// </summary>
    LoadingPopup loading = new LoadingPopup();
    readonly HttpClient _Client = new HttpClient();
    HttpResponseMessage _Response = new HttpResponseMessage();
    List<ms_nationality_get> _Nationality_List = new List<ms_nationality_get>();
    Function _Functions = new Function();
    string _URL = "";
    public GCEditProfilePage()
    {
        InitializeComponent();
        popupService = new PopupService();
        // Start is async void, so the constructor returns before the data arrives and load errors
        // are not seen here.
        Start();
    }
    public async void Start()
    {
        await Task.Delay(1000);
        Entry_Email.Text = Function.GetEmail();
        // A null result leaves the picker without items, so no nationality can be chosen.
        _Nationality_List = await MSNationalityGet();
        if (_Nationality_List != null)
        {
            List<string> d = new List<string>();
            foreach (ms_nationality_get item in _Nationality_List) { d.Add(item.name); }
            Picker_Nationality.ItemsSource = d;
        }
        // Not awaited; it runs after the list above is set, so its index lookup sees the loaded
        // names.
        GetProfile(Function.GetMSIndividualQid());

    }
    private async void Tap_PopAsync(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
    private async void Clicked_Ok(object sender, EventArgs e)
    {
        // Checks stop at the first empty field and move focus there, so only one problem is
        // flagged per press.
        if (string.IsNullOrEmpty(Entry_Title.Text)) { Entry_Title.Focus(); return; }
        if (string.IsNullOrEmpty(Entry_fName.Text)) { Entry_fName.Focus(); return; }
        if (string.IsNullOrEmpty(Entry_lName.Text)) { Entry_lName.Focus(); return; }
        // The email checked and later sent comes from Function.GetEmail(), not from whatever is
        // typed in Entry_Email.
        if (string.IsNullOrEmpty(Function.GetEmail())) { Entry_Email.Focus(); return; }
        if (!Function.IsValidEmail(Function.GetEmail())) { await DisplayAlert("Message", "Invalid email format", "OK"); return; }
        // The picker's text, not an id, is what gets posted, so the name must match a list entry
        // exactly.
        if (Picker_Nationality.SelectedIndex == -1 || _Nationality_List.Count == 0) { Picker_Nationality.Focus(); return; }
        if (string.IsNullOrEmpty(Entry_MobilePhone.Text)) { Entry_MobilePhone.Focus(); return; }

        loading = new LoadingPopup();
        popupService.ShowPopup(loading);
        await Task.Delay(1000);
        // Not awaited; EditProfile closes the loading popup itself once its alert is dismissed.
        EditProfile(Entry_Title.Text, Entry_fName.Text, Entry_lName.Text, Function.GetEmail(), Picker_Nationality.SelectedItem.ToString(), Entry_MobilePhone.Text, _Functions.GetIPForField().Result);
    }
    #region "Function"
    #region API Function 
    public async Task<List<ms_nationality_get>> MSNationalityGet()
    {

        try
        {
            _URL = string.Format("{0}MSNationalityGet", Function.GetApiFix());
            _Response = await _Client.GetAsync(_URL);
            if (_Response.IsSuccessStatusCode)
            {
                // The body is passed through ClearJsonString before parsing; any failure falls
                // through to the null return.
                string response = Function.ClearJsonString(await _Response.Content.ReadAsStringAsync());
                return JsonConvert.DeserializeObject<List<ms_nationality_get>>(response);
            }
        }
        catch { }
        return null;
    }
    public async void EditProfile(string title, string firstName, string lastName, string email, string nationality, string mobilePhone, string ip)
    {
        try
        {
            _URL = string.Format("{0}RTRegister", Function.GetApiFix());
            StringContent content = new StringContent(JsonConvert.SerializeObject(new rt_register_post
            {
                email = email,
                title = title,
                firstName = firstName,
                lastName = lastName,
                nationality = nationality,
                mobilePhone = mobilePhone, 
                pass = "",
                ip = ip
            }), Encoding.UTF8, "application/json");

            _Response = _Client.PostAsync(_URL, content).Result;
            // The body is parsed whatever the status code; a missing or unparsable reply ends in
            // the catch's Fail alert.
            ms_rt p = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));

            // An empty error field counts as success, and the success text is shown.
            if (string.IsNullOrEmpty(p.error))
            {
                await DisplayAlert("Message", Function.GetLgFormString(p.success, 1), "Ok");
                popupService.ClosePopup(loading);
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(p.error, 1), "Close");
                popupService.ClosePopup(loading);
            }
        }
        catch
        {
            await DisplayAlert("Message", "Fail", "Close");
            popupService.ClosePopup(loading);
        }
    }
    public async void GetProfile(string qid)
    {
        try
        {
            _URL = string.Format("{0}RTRegister?qid={1}", Function.GetApiFix(), qid);
            _Response = await _Client.GetAsync(_URL);
            if (_Response.IsSuccessStatusCode)
            {
                string response = Function.ClearJsonString(await _Response.Content.ReadAsStringAsync());
                rt_register_get rtget = JsonConvert.DeserializeObject<rt_register_get>(response);
                // A missing profile or one whose pin_password is an empty string leaves the fields
                // as they are.
                if (rtget == null || rtget.pin_password == "") { return; }
                Entry_Title.Text = rtget.title;
                Entry_fName.Text = rtget.firstName;
                Entry_lName.Text = rtget.lastName;
                Entry_Email.Text = rtget.email;
                Entry_MobilePhone.Text = rtget.mobilePhone;
                // An unmatched or null nationality gives -1, which clears the picker's selection.
                Picker_Nationality.SelectedIndex = GetIndexNationalityList(rtget.nationality, _Nationality_List);

            }
        }
        catch
        {
            await DisplayAlert("Message", "Fail", "Close");
        }
    }
    #endregion API Function 
    #region Normal Function 
    /// <summary>
    /// Walks the list comparing names by exact, case-sensitive equality; for names A, B, C and
    /// input B it returns 1, and a null list or no match returns -1.
    /// </summary>
    private short GetIndexNationalityList(string nationality, List<ms_nationality_get> nationality_list)
    {
        short i = 0;
        if (nationality_list != null)
        {
            foreach (ms_nationality_get item in nationality_list)
            {
                if (item.name == nationality) { return i; }
                i++;
            }
        }
        return -1;
    }
    #endregion Normal Function 
    #endregion
}
