/*
 * Collects the user's email for login. The email must be non-empty and well formed and the privacy
 * checkbox ticked, and then the connection is checked. The email is stored before the OTP page is
 * pushed, because that page reads it when it is built.
 */
using Master.Functions;

namespace MauiAppOnlineBooking.Views.INSystem;

public partial class INLoginPage : ContentPage
{
    private Function _Functions = new Function();
    private string res_connect = "";

    public INLoginPage()
    {
        InitializeComponent();
        Label_AppName.Text = Function.GetAppName();
    }

    //Login
    private void Clicked_Login(object sender, EventArgs e)
    {
        Login();
    }

    private void Tapped_TermsofUse(object sender, TappedEventArgs e)
    {
        Navigation.PushAsync(new INPrivacyPolicyPage());
    }

    //Event Check
    public void Login()
    {
        // An empty email only moves focus to the field, with no message.
        if (string.IsNullOrEmpty(Entry_Email.Text))
        {
            Entry_Email.Focus();
            return;
        }
        if (!Function.IsValidEmail(Entry_Email.Text))
        {
            DisplayAlert("Message", "Invalid email format", "OK");
            return;
        }
        if (!CheckBox_TermsofUse.IsChecked)
        {
            CheckBox_TermsofUse.Focus();
            DisplayAlert("Message", "Please read and agree to the Privacy Policy first", "OK");
            return;
        }

        CheckLogin();
    }

    public async void CheckLogin()
    {
        // The indicator shows and the button stays disabled until the connection check ends, so a
        // double tap cannot push two OTP pages.
        ActivityIndicator_Login.IsVisible = true;
        Button_Ok.IsEnabled = false;
        await Task.Delay(200);
        res_connect = _Functions.CheckConnectFix().Result;
        if (res_connect == "1")
        {
            // INLoginOTPPage's constructor reads this stored email, so it must be set before the
            // push.
            Function.SetEmail(Entry_Email.Text);

            Navigation.PushAsync(new INLoginOTPPage());
            // The form is cleared so coming back from the OTP page starts blank.
            Entry_Email.Text = "";
            CheckBox_TermsofUse.IsChecked = false;
        }
        else
        {
            await DisplayAlert("Message", Function.GetLgFormString("Error connect server", 1), "OK");
        }

        ActivityIndicator_Login.IsVisible = false;
        Button_Ok.IsEnabled = true;
    }

    protected override bool OnBackButtonPressed()
    {
        // Consuming back keeps this page as the root after logout.
        return true;
    }

}
