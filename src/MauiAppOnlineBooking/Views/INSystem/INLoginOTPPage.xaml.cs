/*
 * Verifies the emailed one-time code and sends the user on from there. Opening the page shows the
 * stored email, marks OTP status false and requests a code, and the resend countdown starts.
 * Keypad taps build up to six digits in _OTP, show them across six labels, and the sixth digit
 * triggers ConfirmOTP and then CheckOtp. A verified code stores the qid and checks the
 * registration. With no first name the user goes to profile creation; otherwise the fixed course
 * is selected, its logo fetched, and ShellPage becomes the root.
 */
using MauiAppOnlineBooking.Interfaces;
using Master.Api;
using Master.Functions;
using MauiAppOnlineBooking.Views.Addition;
using MauiAppOnlineBooking.Views.GCSystem;
using MauiAppOnlineBooking.ViewModels;

using Newtonsoft.Json;
using System.Text;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace MauiAppOnlineBooking.Views.INSystem;

public partial class INLoginOTPPage : ContentPage
{
    private LoadingPopup loading = new LoadingPopup();
    IPopupService popupService;

    private readonly HttpClient _Client = new HttpClient();
    private HttpResponseMessage _Response = new HttpResponseMessage();
    private Function _Functions = new Function();
    private string _URL = "";
    private string res_connect = "";

    /// <summary>
    /// Digits entered so far, from 0 to 6 characters; its length picks which label SetOTP and
    /// RemoveOTP change.
    /// </summary>
    private string _OTP = "";
    private string Create_OTP = "";

    public INLoginOTPPage()
    {
        InitializeComponent();
        popupService = new PopupService();
        Label_Email.Text = Function.GetEmail();
        // Stays false until CheckOtp finds a registered profile with a first name.
        Function.SetStatusMSIndividualOTP(false);//init logout

        RequisitionOTP();
    }

    private void Tap_PopAsync(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }

    private void Clicked_GetOTP(object sender, EventArgs e)
    {
        RequisitionOTP();
    }

    private void Button_NumOTP_1(object sender, EventArgs e)
    {
        SetOTP("1");
    }

    private void Button_NumOTP_2(object sender, EventArgs e)
    {
        SetOTP("2");
    }

    private void Button_NumOTP_3(object sender, EventArgs e)
    {
        SetOTP("3");
    }

    private void Button_NumOTP_4(object sender, EventArgs e)
    {
        SetOTP("4");
    }

    private void Button_NumOTP_5(object sender, EventArgs e)
    {
        SetOTP("5");
    }

    private void Button_NumOTP_6(object sender, EventArgs e)
    {
        SetOTP("6");
    }

    private void Button_NumOTP_7(object sender, EventArgs e)
    {
        SetOTP("7");
    }

    private void Button_NumOTP_8(object sender, EventArgs e)
    {
        SetOTP("8");
    }

    private void Button_NumOTP_9(object sender, EventArgs e)
    {
        SetOTP("9");
    }

    private void Button_NumOTP_0(object sender, EventArgs e)
    {
        SetOTP("0");
    }

    private void Button_DelectOTP(object sender, EventArgs e)
    {
        // RemoveOTP returns the shortened code, which must be assigned back here for the next
        // digit to land in the right label.
        _OTP = RemoveOTP(_OTP);
    }

    public async void RequisitionOTP()
    {
        // Without "1" no code is requested and the countdown does not start.
        res_connect = _Functions.CheckConnectFix().Result;
        if (res_connect == "1")
        {
            //count down sec
            await Task.Delay(10);
            // GetOTP is async void and not awaited, so the countdown starts while the request is
            // still in progress.
            GetOTP(Function.GetEmail(), _Functions.GetIPForField().Result);
            // Stores one less than the configured seconds; for example 60 stores 59.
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
        // The popup stays up through CheckOtp, whose branches close it; a failed connection check
        // closes it here instead.
        popupService.ShowPopup(loading);
        await Task.Delay(1000);

        res_connect = _Functions.CheckConnectFix().Result;
        if (res_connect == "1")
            CheckOtp(Function.GetEmail(), OTP, _Functions.GetIPForField().Result);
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
            _URL = string.Format("{0}RTCheckOtp", Function.GetApiFix());

            var data = new rt_request_otp_check_post
            {
                email = email,
                code = code,
                ip = ip
            };

            var body = JsonConvert.SerializeObject(data);
            var content = new StringContent(body, Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, content).Result;

            var data2 = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            // A code counts as verified only when error is empty and success is non-empty at once.
            if (string.IsNullOrEmpty(data2.error) && !string.IsNullOrEmpty(data2.success))
            {
                // The stored resend seconds drop to 0 once the code is verified.
                Function.SetSecondsCurrentGetOTP(0);
                Function.SetMSIndividualQid(data2.qid);


                // CheckRTRegister gives null for a non-success status or any exception, which
                // leads to the generic message below.
                var rs = CheckRTRegister(data2.qid).Result;
                if (rs!=null)
                {
                    if (string.IsNullOrEmpty(rs.firstName))//กรอกข้อมูล
                    {
                        popupService.ClosePopup(loading);
                        // An empty first name means no profile yet, so profile creation comes
                        // first; the digits are cleared afterwards in case the user returns here.
                        await Navigation.PushAsync(new INCreateProfile());
                        ResetOTP();
                    }
                    else //เข้าสู่ระบบ
                    {
                        Function.SetStatusMSIndividualOTP(true);
                        popupService.ClosePopup(loading);
                        // Registered members go straight to the fixed "TALNERA" course, not to the
                        // course list.
                        GetGolfCourse();
                        ResetOTP();
                    }
                }
                else
                {
                    await DisplayAlert("Message", "Unable to access, please try again.", "OK");
                    ResetOTP();
                    popupService.ClosePopup(loading);
                }
            }
            else
            {
                // The digits are cleared before the alert so the keypad is ready for a new try.
                ResetOTP();
                await DisplayAlert("Message", Function.GetLgFormString(data2.error, 1), "OK");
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
            _URL = string.Format("{0}RTRequestOtp", Function.GetApiFix());

            var data = new rt_request_otp_post
            {
                email = email,
                ip = ip,
            };

            var body = JsonConvert.SerializeObject(data);
            var content = new StringContent(body, Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, content).Result;

            var data2 = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            // An empty error means the code was sent; nothing else in the reply is used.
            if (string.IsNullOrEmpty(data2.error))
            {
                return;
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(data2.error, 1), "OK");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Message", ex.Message, "Close");
        }

    }

    /// <summary>
    /// Looks up the registration for the verified qid; its firstName decides between profile
    /// creation and login.
    /// </summary>
    private async Task<rt_register_get> CheckRTRegister(string qid)
    {
        try
        {
            _URL = string.Format("{0}RTRegister?qid={1}", Function.GetApiFix(),
                                                        qid);
            _Response = _Client.GetAsync(_URL).Result;

            if (_Response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<rt_register_get>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            }
            else
            {
                return null!;
            }
        }
        catch
        {
            return null!;
        }
    }

    private async void GetGolfCourse()
    {
        // Only on success: stores the code, sets the member type, refills the resend seconds,
        // loads the logo and replaces the page root; otherwise a message is shown.
        if(MSGolfCourseSet(Function.GetProduction(), "TALNERA").Result == "")
        {
            Function.SetGolfCourseCodeCurrent("TALNERA");
            Function.SetGolfCourseType(Function.GetGolfCourseCurrent(), "Member");
            Function.SetSecondsCurrentGetOTP(Function.GetSecondsGetOTP());
            Function.SetLogoCompanyCourseImage(MSSiteLogo("TALNERA").Result);
            Application.Current!.MainPage = new ShellPage();
        }
        else
        {
            await DisplayAlert("Message", "Unable to access, please try again.", "OK");
        }
    }

    /// <summary>
    /// Same contract as on the course page: "" when active and the host, API and company id are
    /// stored, the server error text when inactive, "error" otherwise.
    /// </summary>
    public async Task<string> MSGolfCourseSet(string type, string classId)
    {
        try
        {
            _URL = string.Format("{0}MSGolfCourse?Type={1}&id={2}", Function.GetApiFix(),
                                                                    type,
                                                                    classId);
            _Response = _Client.GetAsync(_URL).Result;

            if (_Response.IsSuccessStatusCode)
            {
                var data = await _Response.Content.ReadAsStringAsync();
                data = Function.ClearJsonString(data);
                var data2 = JsonConvert.DeserializeObject<ms_golf_course>(data);
                if (data2.is_active == 'Y')
                {
                    Function.SetHost(data2.host);
                    Function.SetApi(data2.api);
                    Function.SetCompanyID(data2.id);
                    Function.SetGolfCourseCurrent(data2.id);
                    return "";
                }
                else
                {
                    return data2.error;
                }
            }
            else
            {
                return "error";
            }
        }
        catch
        {
            return "error";
        }
    }
    public async Task<string> MSSiteLogo(string cbcode)
    {
        try
        {
            // Uses GetApi, the address MSGolfCourseSet just stored, so this must run after a
            // successful course set, which is the order in GetGolfCourse.
            _URL = string.Format("{0}MSSiteLogo?cbcode={1}", Function.GetApi(),
                                                                      cbcode);
            _Response = _Client.GetAsync(_URL).Result;
            var data = await _Response.Content.ReadAsStringAsync();
            data = Function.ClearJsonString(data);
            var data2 = JsonConvert.DeserializeObject<ms_rt>(data);

            // The success field of the reply is used as the logo image value.
            return data2.success;
        }
        catch
        {
            // No logo, so the login goes on.
            return "";
        }
    }

    public async void SetOTP(string Number)
    {
        // Taps beyond six digits are ignored until a digit is deleted or the code is reset.
        if (_OTP.Length >= 6)
            return;

        _OTP += Number;
        // Typing 4 then 7 gives "4" with Label_OTP_0 set to "4", then "47" with Label_OTP_1 set to
        // "7".
        if (_OTP.Length == 1)
            Label_OTP_0.Text = Number;
        else if (_OTP.Length == 2)
            Label_OTP_1.Text = Number;
        else if (_OTP.Length == 3)
            Label_OTP_2.Text = Number;
        else if (_OTP.Length == 4)
            Label_OTP_3.Text = Number;
        else if (_OTP.Length == 5)
            Label_OTP_4.Text = Number;
        else if (_OTP.Length == 6)
        {
            Label_OTP_5.Text = Number;
            // The sixth digit submits the code at once; there is no separate confirm button.
            ConfirmOTP(_OTP);//call confirm otp
        }
    }

    public string RemoveOTP(string OTP)
    {
        if (string.IsNullOrEmpty(OTP))
            return "";

        // Example: "4712" becomes "471", length 3, so Label_OTP_3, the fourth box, is cleared.
        OTP = OTP.Remove(OTP.Length - 1);
        if (OTP.Length == 5)
            Label_OTP_5.Text = "";
        else if (OTP.Length == 4)
            Label_OTP_4.Text = "";
        else if (OTP.Length == 3)
            Label_OTP_3.Text = "";
        else if (OTP.Length == 2)
            Label_OTP_2.Text = "";
        else if (OTP.Length == 1)
            Label_OTP_1.Text = "";
        else if (OTP.Length == 0)
            Label_OTP_0.Text = "";

        return OTP;
    }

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

    //Counting
    public async void CountSecondsGetOTP()
    {
        // If the setting is 60, the label first shows " (59)" and counts down once per second. The
        // loop stops 60 seconds after start, when resend turns green and enabled again.
        double seconds = Function.GetSecondsGetOTP();
        DateTime start = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < start)
        {
            Label_TimeOut_OTP.Text = " (" + --seconds + ")";
            Label_Resend.IsEnabled = false;
            // The disabled colour comes from the app resources under the key "color_disable".
            Label_Resend.TextColor = (Color)Application.Current!.Resources["color_disable"];
            await Task.Delay(1000);
        }

        Label_TimeOut_OTP.Text = "";
        Label_Resend.IsEnabled = true;
        Label_Resend.TextColor = Color.FromHex("008000");
    }
}
