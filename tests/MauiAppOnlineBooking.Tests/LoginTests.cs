using Master.Functions;
using Xunit;

namespace MauiAppOnlineBooking.Tests;

// Jobs 1 to 4: start, log in by e-mail and code, the privacy policy, a new profile through the course
// list; then the checks and branches they rest on.
public class LoginTests
{
    [Fact]
    public void New_profile_goes_through_the_course_list_to_the_home_tab()
    {
        using var s = new AppSession();
        s.SignUp("new@golf.example");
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
        s.LogIn("known@golf.example");
        Assert.Equal("GCHomePage", s.PageName);
        Assert.Equal("TALNERA", s.Phone.Do(Function.GetGolfCourseCodeCurrent));

        s.Restart();
        Assert.Null(s.Phone.CurrentAlert);
        Assert.Equal("GCHomePage", s.PageName);
        Assert.Equal("PNYGF", s.Phone.Do(Function.GetGolfCourseCodeCurrent));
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
