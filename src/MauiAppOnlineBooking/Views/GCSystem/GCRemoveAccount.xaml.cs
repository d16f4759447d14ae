/*
 * Lets a signed-in user delete their account after confirming a six-digit one-time code sent to
 * their email. Requesting a code posts the email and IP to the API and starts a countdown that
 * disables resending. The on-screen keypad fills six labels, and the sixth digit triggers
 * verification. A successful verification returns a qid that goes straight into the removal
 * request, which on success clears local session data and makes the login page the main page. The
 * loading popup opened at verification is closed on each ending path of that chain, and a rejected
 * code clears the entered digits.
 */
using Master.Api;
using Master.Functions;
using MauiAppOnlineBooking.Views.INSystem;
using MauiAppOnlineBooking.Interfaces;
using MauiAppOnlineBooking.ViewModels;
using MauiAppOnlineBooking.Views.Addition;
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCRemoveAccount : ContentPage
{
    /// <summary>
    /// Shared by all three API posts; _Response and _URL are likewise overwritten by whichever
    /// request ran last.
    /// </summary>
    private readonly HttpClient _Client = new HttpClient();
    HttpResponseMessage _Response = new HttpResponseMessage();
    Function _Functions = new Function();
    string _URL = "";
    string res_connect = "";
    string _OTP = "";
    String Create_OTP = "";
    private IPopupService popupService;
    /// <summary>
    /// Replaced at each verification in ConfirmOTP, so later ClosePopup calls in CheckOtp or
    /// RemoveAccount close the popup that attempt opened.
    /// </summary>
    LoadingPopup loading = new LoadingPopup();
    public GCRemoveAccount()
    {
        InitializeComponent();
        popupService = new PopupService();
        // This email is the same one sent with both the code request and the removal request.
        Label_Email.Text = Function.GetEmail();
    }
    async void Tap_PopAsync(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
    void Clicked_GetOTP(object sender, EventArgs e)
    {
        RequisitionOTP();
    }
    void Button_NumOTP_1(System.Object sender, System.EventArgs e)
    {
        SetOTP("1");
    }
    void Button_NumOTP_2(System.Object sender, System.EventArgs e)
    {
        SetOTP("2");
    }
    void Button_NumOTP_3(System.Object sender, System.EventArgs e)
    {
        SetOTP("3");
    }
    void Button_NumOTP_4(System.Object sender, System.EventArgs e)
    {
        SetOTP("4");
    }
    void Button_NumOTP_5(System.Object sender, System.EventArgs e)
    {
        SetOTP("5");
    }
    void Button_NumOTP_6(System.Object sender, System.EventArgs e)
    {
        SetOTP("6");
    }
    void Button_NumOTP_7(System.Object sender, System.EventArgs e)
    {
        SetOTP("7");
    }
    void Button_NumOTP_8(System.Object sender, System.EventArgs e)
    {
        SetOTP("8");
    }
    void Button_NumOTP_9(System.Object sender, System.EventArgs e)
    {
        SetOTP("9");
    }
    void Button_NumOTP_0(System.Object sender, System.EventArgs e)
    {
        SetOTP("0");
    }
    void Button_DelectOTP(System.Object sender, System.EventArgs e)
    {
        // The trimmed code is written back here because RemoveOTP returns a new string rather than
        // changing the field.
        _OTP = RemoveOTP(_OTP);
    }
    public async void RequisitionOTP()
    {
        res_connect = _Functions.CheckConnectFix().Result;
        // A result of "1" means the server is reachable; any other value only shows an alert and
        // requests nothing.
        if (res_connect == "1")
        {
            await Task.Delay(10);
            // GetOTP is not awaited, so the countdown starts at once whether or not the request
            // has finished or failed.
            GetOTP(Function.GetEmail(), _Functions.GetIPForField().Result);
            // Stores one second less than the full wait; CheckOtp sets this back to zero once a
            // code is accepted.
            Function.SetSecondsCurrentGetOTP(Function.GetSecondsGetOTP() - 1);
            CountSecondsGetOTP();
        }
        else
        {
            await DisplayAlert("Message", "Error connect server.", "OK");
        }
    }
    public async void ConfirmOTP(string OTP)
    {
        loading = new LoadingPopup();
        popupService.ShowPopup(loading);
        // The popup is already visible during the one-second delay and the connection check; if
        // the server is unreachable it is closed below.
        await Task.Delay(1000);
        res_connect = _Functions.CheckConnectFix().Result;
        if (res_connect == "1")
        {
            CheckOtp(Function.GetEmail(), OTP, _Functions.GetIPForField().Result);
        }
        else
        {
            await DisplayAlert("Message", "Error connect server.", "OK");
            popupService.ClosePopup(loading);
        }
    }
    private async void CheckOtp(string email, string code, string ip)
    {
        try
        {
            _URL = $"{Function.GetApiFix()}RTCheckOtp";
            var ms_rt_check_otp_post = new rt_request_otp_check_post
            {
                email = email,
                code = code,
                ip = ip
            };
            var httpContent = new StringContent(JsonConvert.SerializeObject(ms_rt_check_otp_post), Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, httpContent).Result;
            var _response = await _Response.Content.ReadAsStringAsync();
            ms_rt _DATA = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(_response));
            // Acceptance needs both an empty error and a non-empty success; the qid from this same
            // response identifies the account to remove.
            if ((string.IsNullOrEmpty(_DATA.error)) && (!string.IsNullOrEmpty(_DATA.success)))
            {
                Function.SetStatusMSIndividualOTP(true);
                Function.SetSecondsCurrentGetOTP(0);
                RemoveAccount(_DATA.qid, Function.GetEmail());
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(_DATA.error, 1), "OK");
                // Clearing the digits lets the user type a fresh code, since SetOTP ignores input
                // once six digits are held.
                ResetOTP();
                popupService.ClosePopup(loading);
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Message", ex.Message, "Close");
            popupService.ClosePopup(loading);
        }
    }
    private async void GetOTP(string email, string ip)
    {
        try
        {
            _URL = $"{Function.GetApiFix()}RTRequestOtp";
            var _ms_request_OTP_post = new rt_request_otp_post
            {
                email = email,
                ip = ip
            };
            var httpContent = new StringContent(JsonConvert.SerializeObject(_ms_request_OTP_post), Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, httpContent).Result;
            var _response = await _Response.Content.ReadAsStringAsync();
            ms_rt _DATA = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(_response));
            // No error means the code was sent; nothing is shown then, and the user waits for the
            // countdown.
            if (string.IsNullOrEmpty(_DATA.error))
            {
                return;
            }
            await DisplayAlert("Message", Function.GetLgFormString(_DATA.error, 1), "OK");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Message", ex.Message, "Close");
        }
    }
    private async void RemoveAccount(string qid, string email)
    {
        try
        {
            _URL = $"{Function.GetApiFix()}RTRegisterRemove";
            var value = new rt_register_remove_post
            {
                qid = qid,
                email = email
            };
            var httpContent = new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, httpContent).Result;
            var _response = await _Response.Content.ReadAsStringAsync();
            ms_rt _DATA = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(_response));
            // Here success must be exactly an empty string, so a null success counts as failure
            // and shows the error text.
            if ((string.IsNullOrEmpty(_DATA.error)) && (_DATA.success == ""))
            {
                // Local data is cleared before the login page replaces MainPage, so the new page
                // starts without the removed account's session.
                Function.ClearDataLogOut();
                await DisplayAlert("Message", "Remove Account Success", "OK");
                Application.Current.MainPage = new NavigationPage(new INLoginPage());
                popupService.ClosePopup(loading);
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(_DATA.error, 1), "OK");
                popupService.ClosePopup(loading);
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Message", ex.Message, "Close");
            popupService.ClosePopup(loading);
        }
    }
    public async void SetOTP(string Number)
    {
        // A seventh digit is dropped; after a failed connection check the six digits stay until
        // deleted, so new digits do nothing.
        if(_OTP.Length >= 6)
        {
            return;
        }
        // The new length picks the label: with _OTP "12", pressing 3 gives "123" and writes "3" to
        // Label_OTP_2.
        _OTP += Number;
        if ((_OTP.Length) == 1)
        {
            Label_OTP_0.Text = Number;
        }
        else if ((_OTP.Length) == 2)
        {
            Label_OTP_1.Text = Number;
        }
        else if ((_OTP.Length) == 3)
        {
            Label_OTP_2.Text = Number;
        }
        else if ((_OTP.Length) == 4)
        {
            Label_OTP_3.Text = Number;
        }
        else if ((_OTP.Length) == 5)
        {
            Label_OTP_4.Text = Number;
        }
        else if ((_OTP.Length) == 6)
        {
            Label_OTP_5.Text = Number;
            // Only the sixth digit submits, and ConfirmOTP is not awaited.
            ConfirmOTP(_OTP);
        }
    }
    public string RemoveOTP(string OTP)
    {
        if((string.IsNullOrEmpty(OTP)))
        {
            // Empty input stays empty, so pressing delete with no digits does nothing.
            return "";
        }
        // The label cleared is the one at the new length: "1234" becomes "123" and Label_OTP_3 is
        // emptied.
        OTP = OTP.Remove((OTP.Length) - 1);
        if ((OTP.Length) == 5)
        {
            Label_OTP_5.Text = "";
        }
        else if ((OTP.Length) == 4)
        {
            Label_OTP_4.Text = "";
        }
        else if ((OTP.Length) == 3)
        {
            Label_OTP_3.Text = "";
        }
        else if ((OTP.Length) == 2)
        {
            Label_OTP_2.Text = "";
        }
        else if ((OTP.Length) == 1)
        {
            Label_OTP_1.Text = "";
        }
        else if((OTP.Length) == 0)
        {
            Label_OTP_0.Text = "";
        }
        return OTP;
    }
    /// <summary>
    /// Empties the typed code and all six labels; called after the server rejects a code.
    /// </summary>
    public void ResetOTP()
    {
        _OTP = "";
        Create_OTP = "";
        Label_OTP_0.Text = "";
        Label_OTP_1.Text = "";
        Label_OTP_2.Text = "";
        Label_OTP_3.Text = "";
        Label_OTP_4.Text = "";
        Label_OTP_5.Text = "";
    }
    public async void CountSecondsGetOTP()
    {
        double seconds = Function.GetSecondsGetOTP();
        // The loop ends on wall-clock time; each pass subtracts one and waits a second, so with 60
        // seconds the label first shows (59) and resend returns about 60 seconds later.
        DateTime start = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < start)
        {
            seconds -= 1;
            Label_TimeOut_OTP.Text = " (" + seconds.ToString() + ")";
            Label_Resend.IsEnabled = false;
            // Resend is disabled and greyed with the app's color_disable resource for the whole
            // wait.
            Label_Resend.TextColor = (Color)Application.Current.Resources["color_disable"];
            await Task.Delay(1000);
        }
        // After the wait the countdown text is cleared and resend is enabled again with a fixed
        // hex color.
        Label_TimeOut_OTP.Text = "";
        Label_Resend.IsEnabled = true;
        Label_Resend.TextColor = Color.FromHex("008000");
    }
}
