using BookingServer;
using Master.Functions;
using Xunit;

namespace MauiAppOnlineBooking.Tests;

// Start, log in by e-mail and code, the privacy policy, a new profile through the course
// list; then the checks and branches they rest on.
public class LoginTests
{
    [Fact]
    public void New_profile_goes_through_the_course_list_to_the_home_tab()
    {
        using var s = new AppSession();
        s.Start();
        s.LogIn("new@golf.example");
        s.Phone.Type("Entry_Title", "Mr");
        s.Phone.Type("Entry_fName", "Tiger");
        s.Phone.Type("Entry_lName", "Woods");
        s.Phone.Pick("Picker_Nationality", "Thai");
        s.Phone.Type("Entry_MobilePhone", "0812345678");
        // The course list opens at once and checks the connection without blocking the phone.
        s.Responsive("CheckConnect", () => s.Phone.Tap("OK"));
        s.Phone.Tap("Talnera Hills Golf Resort");
        Assert.Equal("GCHomePage", s.PageName);
        var reg = s.Registration("new@golf.example");
        Assert.Equal(("Tiger", "Woods", "Thai"), (reg.FirstName, reg.LastName, reg.Nationality));
    }

    [Fact]
    public void Known_profile_logs_in_by_code_and_the_next_start_signs_in_again()
    {
        using var s = new AppSession();
        s.SignUp("known@golf.example");
        s.Restart();
        Assert.Equal("INLoginPage", s.PageName);
        // The course settings fail: a message, and the user can go back and log in again.
        s.Drop("MSGolfCourse");
        s.LogIn("known@golf.example");
        s.Answer("Unable to access, please try again.", "OK");
        s.Restore("MSGolfCourse");
        s.Phone.Back();
        // The logo fails: the login goes on without it.
        s.Drop("MSSiteLogo");
        s.LogIn("known@golf.example");
        s.Restore("MSSiteLogo");
        Assert.Empty(s.Phone.Errors);
        Assert.Equal("GCHomePage", s.PageName);
        Assert.Equal("TALNERA", s.Phone.Do(Function.GetGolfCourseCodeCurrent));

        // The start waits for the course and then its logo without freezing the phone.
        // (Responsive cannot wrap a start: s.Phone is the new phone only once the start has settled.)
        Hold course = new(), logo = new();
        lock (s.State) { s.State.Held["MSGolfCourse"] = course; s.State.Held["MSSiteLogo"] = logo; }
        var restart = Task.Run(s.Restart);
        bool answered = restart.Wait(10000);
        course.Release.TrySetResult();
        answered = answered && logo.Reached.Task.Wait(10000) && Task.Run(() => s.Phone.Do(() => { })).Wait(2000);
        lock (s.State) { s.State.Held.Remove("MSGolfCourse"); s.State.Held.Remove("MSSiteLogo"); }
        logo.Release.TrySetResult();
        restart.Wait();
        Assert.True(answered, "The phone froze while the start asked for the course and its logo");
        s.Phone.Settle();
        Assert.Null(s.Phone.CurrentAlert);
        Assert.Equal("GCHomePage", s.PageName);
        Assert.Equal("PNYGF", s.Phone.Do(Function.GetGolfCourseCodeCurrent));

        // The logo fails: the start goes on without it.
        s.Drop("MSSiteLogo");
        s.Restart();
        s.Restore("MSSiteLogo");
        Assert.Empty(s.Phone.Errors);
        Assert.Equal("GCHomePage", s.PageName);

        // The course settings fail: an alert, and the start tries again.
        s.Drop("MSGolfCourse");
        s.Restart();
        s.Restore("MSGolfCourse");
        s.Answer("Error connect server. please try again", "OK");
        Assert.Equal("GCHomePage", s.PageName);

        // A profile without a pin is no valid login.
        s.Registration("known@golf.example").Pin = null;
        s.Restart();
        s.Answer("Unable to access Please log in again.", "OK");
        Assert.Equal("INLoginPage", s.PageName);
    }

    [Fact]
    public void Privacy_policy_opens_from_the_login_page()
    {
        using var s = new AppSession();
        s.Start();
        s.Responsive("MSGetPolicy", () => s.Phone.Tap("Privacy Policy"));
        Assert.Equal("INPrivacyPolicyPage", s.PageName);
        Assert.Contains("We send one-time codes to your e-mail", s.Phone.Screen());
    }

    [Theory]
    [InlineData("", true, null)]
    [InlineData("golfer.example", true, "Invalid email format")]
    [InlineData("golfer@club.example", false, "Please read and agree to the Privacy Policy first")]
    public void Login_page_refuses_a_missing_or_bad_email_and_an_unticked_privacy_box(string email, bool tick, string alert)
    {
        using var s = new AppSession();
        s.Start();
        s.Phone.Type("Entry_Email", email);
        if (tick) s.Phone.Check("CheckBox_TermsofUse");
        s.Phone.Tap("OK");
        Assert.Equal(alert, s.Phone.CurrentAlert?.Message);
        Assert.Equal("INLoginPage", s.PageName);
        Assert.Null(s.State.OtpFor(email));
    }

    [Fact]
    public void Wrong_code_is_refused_and_the_user_stays_on_the_code_page()
    {
        using var s = new AppSession();
        s.Start();
        s.Phone.Type("Entry_Email", "golfer@club.example");
        s.Phone.Check("CheckBox_TermsofUse");
        s.Phone.Tap("OK");
        var code = s.State.OtpFor("golfer@club.example");
        s.TypeCode(code == "000000" ? "111111" : "000000");
        Assert.Equal("The code is not correct", s.Phone.CurrentAlert?.Message);
        s.Phone.Answer("OK");
        Assert.Equal("INLoginOTPPage", s.PageName);
        Assert.Null(s.Registration("golfer@club.example"));
    }

    [Theory]
    [InlineData("F", "Update", true)]
    [InlineData("U", "Laster", false)]
    [InlineData("S", "Update", true)]
    public void Start_follows_the_update_mode_of_a_newer_version(string mode, string answer, bool quits)
    {
        using var s = new AppSession();
        s.State.LatestVersion = "1.1";
        s.State.UpdateMode = mode;
        s.Start();
        Assert.Equal("There is a newer version of this app avaliable", s.Phone.CurrentAlert.Message);
        s.Phone.Answer(answer);
        s.Phone.Exited.Wait(quits ? 10000 : 0);
        Assert.Equal(quits, s.Phone.Ended);
        Assert.Equal(mode == "F", s.Phone.LastUrl?.Contains("play.google.com") == true);
        if (!quits) Assert.Equal("INLoginPage", s.PageName);
    }
}
