/*
 * Shows the signed-in user's profile and links to edit, contact, account removal and logout. The
 * constructor calls Start, which sets the version label, waits one second and then starts
 * GetProfile with the stored id. GetProfile fetches the record over HTTP, fills the labels and
 * stores the user's display name. Pull-to-refresh runs Start again, and the hardware back button
 * is consumed.
 */
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCAccountPage : ContentPage
{
    HttpClient _Client = new HttpClient();
    HttpResponseMessage _Response = new HttpResponseMessage();
    string _URL = "";
    public GCAccountPage()
    {
        InitializeComponent();

        Start();
    }

    /// <summary>
    /// Start is async void, so the constructor and the refresh handler return before the delay and
    /// profile load finish.
    /// </summary>
    async void Start()
    {
        Label_App_Version.Text = Function.GetAppVersionString();
        await Task.Delay(1000);
        GetProfile(Function.GetMSIndividualQid());
    }

    void Refreshing_Profile(object sender, EventArgs e)
    {
        Start();
        // Because Start is not awaited, the spinner is cleared at once, before the profile request
        // has returned.
        RefreshView_Profile.IsRefreshing = false;
    }

    void TapGestureRecognizer_Edit(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Shell.Current.GoToAsync(nameof(GCEditProfilePage));
    }

    /// <summary>
    /// Returning true swallows the hardware back press, so back never leaves this page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }

    async void TapGestureRecognizer_Logout(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        if (await DisplayAlert("Logout", "Are you sure you want to logout?", "Logout", "Cancel"))
        {
            Function.ClearDataLogOut();
            // A new NavigationPage becomes the app's main page, so the current Shell and its
            // navigation stack are dropped.
            Application.Current.MainPage = new NavigationPage(new StartPage());
        }
    }

    async void Tapped_RemoveAccount(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        if (await DisplayAlert("Message", "Personal information All reservations and booking history will be deleted.", "Yes", "No"))
            await Shell.Current.GoToAsync(nameof(GCRemoveAccount));
    }

    void Tapped_Contact(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Shell.Current.GoToAsync(nameof(GCContactPage));
    }

    #region API
    public async void GetProfile(string qid)
    {
        // Any network or parse error is swallowed, and the labels keep whatever they showed
        // before.
        try
        {
            _URL = string.Format("{0}RTRegister?qid={1}", Function.GetApiFix(), qid);
            _Response = await _Client.GetAsync(_URL);
            if (_Response.IsSuccessStatusCode)
            {
                rt_register_get _Value = JsonConvert.DeserializeObject<rt_register_get>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));

                // A null result or an empty pin_password leaves every label and the stored name
                // unchanged.
                if (_Value == null || _Value.pin_password == "")
                    return;

                // With title "Mr", firstName "A" and lastName "B", the label reads "Mr A B" and
                // SetNameUser gets "A B".
                Label_Name.Text = _Value.title + " " + _Value.firstName + " " + _Value.lastName;
                Label_Email.Text = _Value.email;
                Label_MobilePhone.Text = _Value.mobilePhone;
                Label_Nationality.Text = _Value.nationality;
                Function.SetNameUser(_Value.firstName + " " + _Value.lastName);
            }
        }
        catch { }
    }
    #endregion
}
