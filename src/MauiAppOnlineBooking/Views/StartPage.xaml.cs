/*
 * Runs the startup sequence behind the first page. It checks network access, records device and
 * app details in Master.Functions.Function's static state, and requires CheckConnectFix to answer
 * "1" before asking CheckVersion what to do about the installed version. A matching version, a "P"
 * code or a declined "U" leads to the saved-session check: GetProfile must accept the stored id
 * before GetGolfCourse sets up the PNYGF course and swaps in ShellPage; otherwise the id is
 * cleared and INLoginPage is pushed. The "F" code and an accepted "U" open a store page, and "S"
 * only closes the app. Each connection failure or exception shows an alert and runs Start again.
 */
using Master.Functions;
using Master.Api;
using MauiAppOnlineBooking.Views.INSystem;
using MauiAppOnlineBooking.Views.GCSystem;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using System.Net;

namespace MauiAppOnlineBooking.Views;
public partial class StartPage : ContentPage
{
    #region Define Function
    /// <summary>
    /// A single client serves every request on this page, and each request method overwrites _URL
    /// and _Response, so these fields hold only the latest call.
    /// </summary>
    private readonly HttpClient _Client = new();
    HttpResponseMessage _Response = new();
    Master.Functions.Function _Functions = new Master.Functions.Function();
    /// <summary>
    /// Used only to open the store pages when an update is forced or accepted.
    /// </summary>
    BrowserLaunchOptions browser_options = new BrowserLaunchOptions
    {
        LaunchMode = BrowserLaunchMode.SystemPreferred,
        TitleMode = BrowserTitleMode.Show,
        PreferredToolbarColor = Colors.Violet
    };
    string _URL = "";
    /// <summary>
    /// Holds CheckConnectFix's reply, and only "1" lets startup go on.
    /// </summary>
    string res_connect = "";
    #endregion
    public StartPage()
	{
		InitializeComponent();

        // Start is async void, so the constructor returns before any check finishes, and errors
        // come out only through Start's own catch.
        Start();
    }

    #region Functions
    private async void Start()
    {
        try {
            // Without internet, the else branch shows an alert and calls Start again, so the page
            // keeps retrying after each dismissed alert.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                SetDeviceInfo();
                SetAppInfo();
                // GetGolfCourse later copies these 60 seconds into the current OTP countdown.
                Master.Functions.Function.SetSecondsGetOTP(60);
                
                // Waits for the check through .Result; any reply other than "1" leads to the retry
                // alert below.
                res_connect = _Functions.CheckConnectFix().Result;

                if (res_connect == "1")
                {

                    // The platform name goes out as text, such as "Android" or "iOS", the same
                    // strings the branches below compare.
                    ms_rt res_check = await CheckVersion(DeviceInfo.Platform.ToString());

                    // Null means CheckVersion threw, or the body deserialized to null; both lead
                    // to the retry alert.
                    if (res_check != null)
                    {
                        // When the server's qid equals the installed version string, the success
                        // code is never read and startup goes straight to the session check.
                        if(res_check.qid == Master.Functions.Function.GetAppVersionString())
                        {
                            // A saved session needs both a non-empty stored id and a true OTP
                            // status; if either is missing, the user goes to login with the id
                            // cleared.
                            if(Master.Functions.Function.GetMSIndividualQid() != "" && Master.Functions.Function.GetStatusMSIndividualOTP())
                            {
                                if(await GetProfile(Master.Functions.Function.GetMSIndividualQid())) { GetGolfCourse(); }
                                else
                                {
                                    await DisplayAlert("Message", "Unable to access Please log in again.", "OK");
                                    // The id is cleared before login is pushed, so the next Start
                                    // does not try this profile again.
                                    Master.Functions.Function.SetMSIndividualQid("");
                                    await Navigation.PushAsync(new INLoginPage());
                                }
                            }
                            else
                            {
                                Master.Functions.Function.SetMSIndividualQid("");
                                await Navigation.PushAsync(new INLoginPage());
                            }
                        }
                        else
                        {
                            // With a different version, the success code decides: "F" forces the
                            // update, "U" offers it, "P" carries on as if current, and "S" closes
                            // the app. Any other code leaves the page as it is, with no
                            // navigation.
                            if(res_check.success == "F")
                            {
                                await DisplayAlert("Message", "There is a newer version of this app avaliable", "Update");
                                if (DeviceInfo.Platform.ToString() == "Android")
                                {
                                    // On Android the app quits after the store page opens; on iOS
                                    // the method returns and the app stays on this page.
                                    await Browser.Default.OpenAsync("https://play.google.com/store/apps/details?id=com.example.onlinebooking&pli=1", browser_options);
                                    if (Microsoft.Maui.Controls.Application.Current != null)
                                    {
                                        Microsoft.Maui.Controls.Application.Current.Quit(); // Close the app
                                    }
                                }
                                else if (DeviceInfo.Platform.ToString() == "iOS")
                                {
                                    await Browser.Default.OpenAsync("https://apps.apple.com/us/app/online-booking/id0000000000", browser_options);
                                    return;
                                }
                            }
                            else if(res_check.success == "U")
                            {
                                // A two-button DisplayAlert returns true for the first button,
                                // "Update". The second button falls through to the same session
                                // check as a current version.
                                if (await DisplayAlert("Message", "There is a newer version of this app avaliable", "Update", "Laster"))
                                {
                                    if (DeviceInfo.Platform.ToString() == "Android")
                                    {
                                        await Browser.Default.OpenAsync("https://play.google.com/store/apps/details?id=com.example.onlinebooking&pli=1", browser_options);
                                        if (Microsoft.Maui.Controls.Application.Current != null)
                                        {
                                            Microsoft.Maui.Controls.Application.Current.Quit(); // Close the app
                                        }
                                    }
                                    else if (DeviceInfo.Platform.ToString() == "iOS")
                                    {
                                        await Browser.Default.OpenAsync("https://apps.apple.com/us/app/online-booking/id0000000000", browser_options);
                                        return;
                                    }
                                }
                                else
                                {
                                    if (Master.Functions.Function.GetMSIndividualQid() != "" && Master.Functions.Function.GetStatusMSIndividualOTP())
                                    {
                                        if (await GetProfile(Master.Functions.Function.GetMSIndividualQid())) { GetGolfCourse(); }
                                        else
                                        {
                                            await DisplayAlert("Message", "Unable to access Please log in again.", "OK");
                                            Master.Functions.Function.SetMSIndividualQid("");
                                            await Navigation.PushAsync(new INLoginPage());
                                        }
                                    }
                                    else
                                    {
                                        Master.Functions.Function.SetMSIndividualQid("");
                                        await Navigation.PushAsync(new INLoginPage());
                                    }
                                }
                            }
                            else if(res_check.success == "P")
                            {
                                if (Master.Functions.Function.GetMSIndividualQid() != "" && Master.Functions.Function.GetStatusMSIndividualOTP())
                                {
                                    if (await GetProfile(Master.Functions.Function.GetMSIndividualQid())) { GetGolfCourse(); }
                                    else
                                    {
                                        await DisplayAlert("Message", "Unable to access Please log in again.", "OK");
                                        Master.Functions.Function.SetMSIndividualQid("");
                                        await Navigation.PushAsync(new INLoginPage());
                                    }
                                }
                                else
                                {
                                    Master.Functions.Function.SetMSIndividualQid("");
                                    await Navigation.PushAsync(new INLoginPage());
                                }
                            }
                            else if(res_check.success == "S")
                            {
                                // Unlike "F", this opens no store page, and the alert is followed
                                // only by quitting.
                                await DisplayAlert("Message", "There is a newer version of this app avaliable", "Update");
                                if (Microsoft.Maui.Controls.Application.Current != null)
                                {
                                    Microsoft.Maui.Controls.Application.Current.Quit(); // Close the app
                                }
                            }
                        }
                    }
                    else
                    {
                        await DisplayAlert("Message", "Error connect server. please try again", "OK");
                        // The retry is a full new run of Start, which records device info again
                        // and repeats every check from network access onward.
                        Start();
                    }
                }
                else
                {
                    await DisplayAlert("Message", "Error connect server. please try again", "OK");
                    Start();
                }
            }
            else
            {
                await DisplayAlert("Message", "Error connect server.", "OK");
                Start();
            }
        }
        catch
        {
            // Any exception above, including one from an awaited alert or navigation, ends here
            // and restarts the whole sequence.
            await DisplayAlert("Message", "Catch Start", "OK");
            Start();
        }
    }

    /// <summary>
    /// Asks the fixed Api base, since no course Api is stored yet, for this platform's version
    /// record; Start compares its qid with the installed version and reads success as the action
    /// code. Returns null when the request or parsing throws.
    /// </summary>
    public async Task<ms_rt> CheckVersion(string device)
    {
        try
        {
            _URL = string.Format("{0}CheckVersion?device={1}", Master.Functions.Function.GetApiFix(), device);

            // The HTTP status is not checked here, so any body is parsed, and a body that fails to
            // parse throws and yields null.
            _Response = _Client.GetAsync(_URL).Result;
            return JsonConvert.DeserializeObject<Master.Api.ms_rt>(Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Stores the device details in the shared static state before any request is sent.
    /// </summary>
    private void SetDeviceInfo()
    {
        Master.Functions.Function.SetDeviceName(DeviceInfo.Name);
        Master.Functions.Function.SetDevicePlatform(DeviceInfo.Platform.ToString());
        Master.Functions.Function.SetDeviceVersion(DeviceInfo.Version.ToString());
        Master.Functions.Function.SetDeviceModel(DeviceInfo.Model);
        Master.Functions.Function.SetDeviceManufacturer(DeviceInfo.Manufacturer);
    }

    private void SetAppInfo()
    {
        Master.Functions.Function.SetAppVersionString(AppInfo.Current.VersionString);
        Master.Functions.Function.SetAppName(AppInfo.Name);
    }

    /// <summary>
    /// Returns true only for a success status with a non-null reply whose pin_password is
    /// non-empty. For example, a 404 gives false, and so does a 200 with pin_password "". Any
    /// exception also gives false.
    /// </summary>
    public async Task<bool> GetProfile(string qid)
    {
        try
        {
            _URL = string.Format("{0}RTRegister?qid={1}", Master.Functions.Function.GetApiFix(), qid);
            _Response = _Client.GetAsync(_URL).Result;
            if (_Response.IsSuccessStatusCode)
            {
                var rt = JsonConvert.DeserializeObject<Master.Api.rt_register_get>(Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                if (rt == null || string.IsNullOrEmpty(rt.pin_password))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Any reply but an empty string from MSGolfCourseSet shows an alert and calls Start again. That
    /// call must come first because it sets the current course and the Api base that MSSiteLogo uses.
    /// </summary>
    private async void GetGolfCourse()
    {
        // The course code "PNYGF" is fixed here and used again for the logo request below.
        if(await MSGolfCourseSet(Master.Functions.Function.GetProduction(), "PNYGF") == "")
        {
            Master.Functions.Function.SetGolfCourseCodeCurrent("PNYGF");
            // GetGolfCourseCurrent returns the rt.id that MSGolfCourseSet just stored, so this
            // marks that course as "Member".
            Master.Functions.Function.SetGolfCourseType(Master.Functions.Function.GetGolfCourseCurrent(), "Member");
            // Copies the 60 seconds set in Start into the current OTP countdown.
            Master.Functions.Function.SetSecondsCurrentGetOTP(Master.Functions.Function.GetSecondsGetOTP());
            Master.Functions.Function.SetLogoCompanyCourseImage(await MSSiteLogo("PNYGF"));
            await Task.Delay(100);
            // Replacing MainPage drops the NavigationPage built in App, so back navigation cannot
            // return to this page.
            Microsoft.Maui.Controls.Application.Current.MainPage = new ShellPage();
        }
        else
        {
            await DisplayAlert("Message", "Error connect server. please try again", "OK");
            Start();
        }
    }

    #endregion

    #region MSGolfCourseSet
    /// <summary>
    /// Returns "" only when the reply has is_active 'Y', after storing its host and Api and saving
    /// its id as both the company and the current course. An inactive course returns its error
    /// text, while a failed status, a null reply or any exception returns "error". An inactive
    /// course whose error is null also counts as a failure in GetGolfCourse, because null is not
    /// "".
    /// </summary>
    public async Task<string> MSGolfCourseSet(string type, string classId)
    {
        try
        {
            _URL = string.Format("{0}MSGolfCourse?Type={1}&id={2}", Master.Functions.Function.GetApiFix(), type, classId);
            _Response = await _Client.GetAsync(_URL);
            if (_Response.IsSuccessStatusCode)
            {
                Master.Api.ms_golf_course rt = JsonConvert.DeserializeObject<Master.Api.ms_golf_course>
                    (
                       (Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()))
                    );

                if (rt.is_active == 'Y')
                {
                    Master.Functions.Function.SetHost(rt.host);
                    Master.Functions.Function.SetApi(rt.api);
                    Master.Functions.Function.SetCompanyID(rt.id);
                    Master.Functions.Function.SetGolfCourseCurrent(rt.id);
                    return "";
                }
                else
                {
                    return rt.error;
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
    #endregion

    #region MSSiteLogo
    /// <summary>
    /// Uses GetApi rather than GetApiFix, so MSGolfCourseSet must have stored the course Api first.
    /// Returns an empty string (no logo) on any exception, so the login goes on.
    /// </summary>
    public async Task<string> MSSiteLogo(string cbcode)
    {
        try
        {
            _URL = string.Format("{0}MSSiteLogo?cbcode={1}", Master.Functions.Function.GetApi(), cbcode);
            _Response = await _Client.GetAsync(_URL);
            var rt = JsonConvert.DeserializeObject<Master.Api.ms_rt>
            (
               (Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()))
            );
            // The success field holds the value that GetGolfCourse stores as the course logo
            // image.
            return rt.success;
        }
        catch
        {
            return "";
        }
    }
    #endregion

    #region OnBackButtonPressed
    /// <summary>
    /// Returning true consumes the hardware back press, so the user cannot back out of the startup
    /// page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }
    #endregion
}
