using Xunit;

namespace MauiAppOnlineBooking.Tests;

// Jobs 1 to 4: start, log in by e-mail and code, the privacy policy, a new profile through the course list.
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
}
