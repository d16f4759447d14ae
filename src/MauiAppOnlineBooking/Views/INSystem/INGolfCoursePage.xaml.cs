/*
 * Loads the golf course list from the API and lets the user pick one. When the API returns exactly
 * one course, the page picks it with no user input; otherwise it builds one tappable frame per
 * course, each with a favourite star. A pick goes through MSGolfCourseSet, which stores the host,
 * API and company id of an active course. Then the page stores the course code and logo and makes
 * ShellPage the application root. Star taps add or remove a favourite and then rebuild the whole
 * list, and every request overwrites the shared _URL and _Response fields.
 */
using Master.Functions;
using Master.Api;
using MauiAppOnlineBooking.Interfaces;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Newtonsoft.Json;
using System.Text;
using MauiAppOnlineBooking.Views.Addition;
using MauiAppOnlineBooking.ViewModels;
using MauiAppOnlineBooking.Views.GCSystem;

namespace MauiAppOnlineBooking.Views.INSystem;

public partial class INGolfCoursePage : ContentPage
{
    /// <summary>
    /// OnTapp replaces this with a new popup on each tap, so its own closing calls reach the popup
    /// it showed; CourseAuto closes whatever instance the field holds at that moment.
    /// </summary>
    private LoadingPopup loading = new LoadingPopup();
    IPopupService popupService;
    /// <summary>
    /// One client serves every request this page makes; _Response and _URL always hold the latest
    /// request, so each method reads them right after its own call.
    /// </summary>
    private readonly HttpClient _Client = new HttpClient();
    private HttpResponseMessage _Response = new HttpResponseMessage();
    private Function _Functions = new Function();
    private string _URL = "";
    private string res_connect = "";

    public INGolfCoursePage()
    {
        InitializeComponent();
        popupService = new PopupService();
        Start();
    }

    private async void Start()
    {
        // Awaited, so the page opens at once and the UI thread stays free during the connection
        // check.
        res_connect = await _Functions.CheckConnectFix();
        // Any result other than "1" leaves the list empty and shows no message.
        if (res_connect == "1")
        {
            GetGolfCourse();
        }
    }

    private async void RefreshView_Refreshing(object sender, EventArgs e)
    {
        await Task.Delay(200);
        // GetGolfCourse is async void, so the spinner is cleared once that call first yields,
        // which can be before the frames are rebuilt.
        GetGolfCourse();
        RefreshView_GolfCourse.IsRefreshing = false;
    }

    private async void Tap_Logout(object sender, EventArgs e)
    {
        // Stored login data is cleared and the course type reset before the login page becomes a
        // new navigation root, which drops this page's stack.
        Function.ClearDataLogOut();
        Reset();
        Application.Current!.MainPage = new NavigationPage(new INLoginPage());
    }

    private async void GetGolfCourse()
    {
        try
        {
            // Clearing first keeps a refresh or a star toggle from adding a second copy of every
            // frame.
            StackLayout_ListGolfCourse.Clear();

            _URL = string.Format("{0}MSGolfCourse?Type={1}", Function.GetApiFix(),
                                                             Function.GetProduction());

            // GetProduction supplies the Type query value that selects which course list the API
            // returns.
            _Response = _Client.GetAsync(_URL).Result;

            if (_Response.IsSuccessStatusCode)
            {
                var data = await _Response.Content.ReadAsStringAsync();
                data = Function.ClearJsonString(data);
                var data_json = JsonConvert.DeserializeObject<List<ms_golf_course>>(data);
                // Exactly one course skips the list and enters it at once. An empty list goes to
                // SetData and adds no frames, and a null result throws into the catch below.
                if (data_json.Count == 1) //เข้าอัตโนมัติ
                {
                    string golfID = "";
                    // With a single-element list this loop runs once, so golfID ends up built from
                    // that one course.
                    foreach (var a in data_json)
                    {
                        //get image
                        _URL = string.Format("{0}MSGolfCourse?image={1}", Function.GetApiFix(), a.id + ".png");
                        _Response = _Client.GetAsync(_URL).Result;
                        data = await _Response.Content.ReadAsStringAsync();
                        data = Function.ClearJsonString(data);
                        // Builds "id_name_image"; CourseAuto takes part 0 as the course id and
                        // part 2 as the image, so underscores in the name become spaces.
                        golfID = a.id + "_" + a.name?.Replace('_', ' ') + "_" + data;
                    }
                    CourseAuto(golfID);
                }
                else //รายการ
                {
                    SetData(data_json);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure here, including a bad or null JSON body, shows the full exception text.
            await DisplayAlert("Message", ex.ToString(), "OK");
        }
    }

    /// <summary>
    /// One Frame per course, ClassId "id_name_image" as OnTapp reads it, with a star Image whose
    /// ClassId part 1 is the course id and part 3 the icon ("star.png" when not a favourite).
    /// </summary>
    private async void SetData(List<ms_golf_course> data_json)
    {
        foreach (var a in data_json)
        {
            //get image
            _URL = string.Format("{0}MSGolfCourse?image={1}", Function.GetApiFix(), a.id + ".png");
            // The response body, after ClearJsonString, becomes the course Image source as it is
            // and also the last part of the frame ClassId.
            _Response = _Client.GetAsync(_URL).Result;
            var data = await _Response.Content.ReadAsStringAsync();
            data = Function.ClearJsonString(data);

            // The star is filled whenever the favourite query returns a success status; the
            // response body plays no part in the choice.
            string icon = await GetListMSIndividualFavorite(a.id, Function.GetMSIndividualQid()) ? "starfill.png" : "star.png";
            // Example: course "C01", not a favourite, gives "Image_C01_Favorite_star.png", split
            // into Image, C01, Favorite, star.png. A course id containing '_' would shift these
            // indexes.
            var star = new Image { Source = icon, ClassId = "Image_" + a.id + "_Favorite_" + icon, HeightRequest = 30, WidthRequest = 30, VerticalOptions = LayoutOptions.Center };
            var tapImage = new TapGestureRecognizer();
            tapImage.Tapped += OnTappImage;
            star.GestureRecognizers.Add(tapImage);

            var frame = new Frame
            {
                ClassId = a.id + "_" + a.name?.Replace('_', ' ') + "_" + data,
                Style = (Style)Application.Current.Resources["Style_Frame_ReportList"],
                Margin = new Thickness(0, 0, 0, 10),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    Children =
                    {
                        new Image { Source = data, HeightRequest = 50, WidthRequest = 50 },
                        new Label { Text = a.name, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] },
                        star
                    }
                }
            };
            // The frame and the star each get their own recognizer, so a star tap reaches
            // OnTappImage with the Image as sender.
            var tapFrame = new TapGestureRecognizer();
            tapFrame.Tapped += OnTapp;
            frame.GestureRecognizers.Add(tapFrame);
            StackLayout_ListGolfCourse.Children.Add(frame);
        }
    }

    private async void OnTapp(object sender, EventArgs e)
    {
        Frame b = (Frame)sender;
        var classId = b.ClassId;
        // Part 0 is the course id and part 2 the image data, matching the ClassId built in
        // SetData.
        string[] classId_split = classId.Split('_');
        try
        {
            loading = new LoadingPopup();
            popupService.ShowPopup(loading);
            await Task.Delay(1000);

            // The frame is disabled while the selection runs, so repeated taps cannot start a
            // second one; it is re-enabled at the end on every path.
            b.IsEnabled = false;

            // An empty string means the course is active and its host and API are stored; any
            // other value is an error key translated by GetLgFormString.
            string _res = MSGolfCourseSet(Function.GetProduction(), classId_split[0]).Result;
            if (_res == "")
            {
                // The course code and logo are stored only after MSGolfCourseSet has saved host
                // and API, and ShellPage is created last so it starts with all of them set.
                Function.SetGolfCourseCodeCurrent(classId_split[0]);
                Function.SetLogoCompanyCourseImage(classId_split[2]);
                Application.Current!.MainPage = new ShellPage();
                popupService.ClosePopup(loading);
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(_res, 1), "OK");
            }
        }
        catch
        {
            await DisplayAlert("Message", "Unable to access, please try again.", "OK");
        }
        popupService.ClosePopup(loading);
        b.IsEnabled = true;
    }

    private async void CourseAuto(string ClassId)
    {
        try
        {
            // Parts 0 and 2 carry the course id and image, as built in GetGolfCourse.
            string[] classId_split = ClassId.Split('_');

            await Task.Delay(1);

            string _res = MSGolfCourseSet(Function.GetProduction(), classId_split[0]).Result;
            if (_res == "")
            {
                Function.SetGolfCourseCodeCurrent(classId_split[0]);
                Function.SetLogoCompanyCourseImage(classId_split[2]);
                // Unlike a manual pick, the automatic entry also sets the current course type to
                // "Member" and refills the OTP resend seconds.
                Function.SetGolfCourseType(Function.GetGolfCourseCurrent(), "Member");
                Function.SetSecondsCurrentGetOTP(Function.GetSecondsGetOTP());
                Application.Current!.MainPage = new ShellPage();
                popupService.ClosePopup(loading);
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(_res, 1), "OK");
            }
        }
        catch
        {
            await DisplayAlert("Message", "Unable to access, please try again.", "OK");
        }

        popupService.ClosePopup(loading);
    }

    private async void OnTappImage(object sender, EventArgs e)
    {
        try
        {
            Image img = (Image)sender;
            string[] classId_split = img.ClassId.Split('_');
            // The fourth ClassId part holds the icon name. "star.png" means no favourite yet, so
            // one is created; any other icon deletes it.
            if (classId_split[3] == "star.png")
            {
                if (!await CreateMSIndividualFavorite(classId_split[1]))
                    await DisplayAlert("Message", "Unable to access, please try again.", "OK");
                GetGolfCourse();
            }
            else
            {
                // The delete result is ignored, and the list is rebuilt either way to refresh
                // every star.
                await DeleteMSIndividualFavorite(classId_split[1]);
                GetGolfCourse();
            }
        }
        catch
        {
            await DisplayAlert("Message", "Unable to access, please try again.", "OK");
        }
    }


    /// <summary>
    /// Returns "" for an active course after storing host, API, company id and current course. An
    /// inactive course returns the server's error text. A failed status or any exception returns
    /// "error".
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
                // Only 'Y' counts as active; any other value takes the error branch.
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

    /// <summary>
    /// Returns true on any success status; the body is read and cleaned but never parsed.
    /// </summary>
    public async Task<bool> GetListMSIndividualFavorite(string ms_golf_course_id, string ms_individual_qid)
    {
        try
        {
            _URL = string.Format("{0}MSIndividualFavoriteGetCourse?ms_golf_course_id={1}&ms_individual_qid={2}", Function.GetApiFix(),
                                                                                                                 ms_golf_course_id,
                                                                                                                 ms_individual_qid);
            _Response = _Client.GetAsync(_URL).Result;

            if (_Response.IsSuccessStatusCode)
            {
                var data = await _Response.Content.ReadAsStringAsync();
                data = Function.ClearJsonString(data);
                return true;
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// POSTs the stored individual qid and the course id as JSON. It returns true only when the
    /// reply has an empty error and a non-empty success, and any exception gives false.
    /// </summary>
    public async Task<bool> CreateMSIndividualFavorite(string ms_golf_course_id)
    {
        try
        {
            _URL = string.Format("{0}MSIndividualFavorite", Function.GetApiFix());
            var data = new ms_individual_favorite
            {
                ms_individual_qid = Function.GetMSIndividualQid(),
                ms_golf_course_id = ms_golf_course_id,
            };

            var body = JsonConvert.SerializeObject(data);
            var content = new StringContent(body, Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, content).Result;

            // The body is read before the status check, so a non-success reply is still consumed
            // before false is returned.
            var response_api = await _Response.Content.ReadAsStringAsync();
            response_api = Function.ClearJsonString(response_api);
            if (_Response.IsSuccessStatusCode)
            {
                var data_json = JsonConvert.DeserializeObject<ms_rt>(response_api);
                if (string.IsNullOrEmpty(data_json.error) && !string.IsNullOrEmpty(data_json.success))
                {
                    return true;
                }
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Has no try block, so request or JSON exceptions reach OnTappImage's catch. Any success
    /// status returns true whatever the body holds.
    /// </summary>
    public async Task<bool> DeleteMSIndividualFavorite(string ms_golf_course_id)
    {
        _URL = string.Format("{0}MSIndividualFavorite?ms_individual_qid={1}&ms_golf_course_id={2}", Function.GetApiFix(),
                                                                                                     Function.GetMSIndividualQid(),
                                                                                                     ms_golf_course_id);
        _Response = _Client.DeleteAsync(_URL).Result;
        if (_Response.IsSuccessStatusCode)
        {
            var data = await _Response.Content.ReadAsStringAsync();
            data = Function.ClearJsonString(data);

            var data2 = JsonConvert.DeserializeObject<ms_rt>(data);
            return true;
        }
        else
        {
            return false;
        }
    }

    private void Reset()
    {
        // Empties the type stored for the current course, which CourseAuto set to "Member".
        Function.SetGolfCourseType(Function.GetGolfCourseCurrent(), "");
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the hardware back button, so the page can only be left by
        // logging out or picking a course.
        return true;
    }
}
