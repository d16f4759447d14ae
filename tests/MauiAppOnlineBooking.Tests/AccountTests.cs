/*
 * Drives the app against the local booking server to check the Home and Account tabs end to end.
 * Each test signs up a new user with SignUp and moves through pages by tapping their visible text.
 * It then checks the page on top by its type name and the registration the server holds. Alerts go
 * through AppSession.Answer, which first asserts the exact message, so any change to an alert's
 * wording fails the test. Taps wrapped in Responsive also prove the UI keeps answering while that
 * route's reply is held back.
 */
using Master.Functions;
using Microsoft.Maui.Controls;
using Xunit;

namespace MauiAppOnlineBooking.Tests;

// The Home tab, the Account tab (profile, edit, contact, log out), removing the account.
public class AccountTests
{
    const string Email = "golfer@golf.example";

    /// <summary>
    /// Reaches the remove-account page from any tab of a signed-up user. The Yes answer is what
    /// opens GCRemoveAccount, and the code the server then issues is the one State.OtpFor reads.
    /// </summary>
    static void OpenRemovePage(AppSession s)
    {
        s.Phone.Tap("Account");
        s.Phone.Tap("Remove Account");
        s.Answer("Personal information All reservations and booking history will be deleted.", "Yes");
        Assert.Equal("GCRemoveAccount", s.PageName);
        s.Phone.Tap("Request OTP");
    }

    [Fact]
    public void Home_tab_shows_the_course_logo_opens_a_course_page_and_leads_to_booking()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        Assert.Equal("GCHomePage", s.PageName);
        // Assert.IsType returns the typed source, so a logo set any way other than by Uri fails
        // here rather than at the Uri read.
        var logo = Assert.IsType<UriImageSource>(s.Phone.Find<Image>("Image_Logo").Source);
        Assert.EndsWith("/course/TALNERA/logo.png", logo.Uri.ToString());

        s.Phone.Tap("Rates");
        Assert.Equal("http://www.course-site.example/rate-en/", s.Phone.LastUrl);

        s.Phone.Tap("Booking");
        Assert.Equal("GCBookingPage", s.PageName);
        // The tab's title is read inside Phone.Do, like the other reads of live Shell state in
        // these tests.
        Assert.Equal("Booking", s.Phone.Do(() => Shell.Current.CurrentItem.CurrentItem.Title));
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Account_tab_shows_the_profile_and_the_edit_page_updates_it_on_the_server()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        // The RTRegister reply is held while Account opens, so the profile load must not block the
        // UI. The texts are read only after the reply is released.
        s.Responsive("RTRegister", () => s.Phone.Tap("Account"));
        Assert.Equal("GCAccountPage", s.PageName);
        // Superset leaves room for the page's other labels. Title, first and last name arrive
        // joined in one label text.
        Assert.Superset(new HashSet<string> { "Mr Tiger Woods", Email, "0812345678", "Thai" }, s.Phone.Texts().ToHashSet());

        s.Responsive("MSNationalityGet", () => s.Phone.Tap("Edit Profile"));
        Assert.Equal("Tiger", s.Phone.Find<Entry>("Entry_fName").Text);
        Assert.Equal("Thai", s.Phone.Find<Picker>("Picker_Nationality").SelectedItem);
        s.Phone.Type("Entry_fName", "Rory");
        s.Phone.Pick("Picker_Nationality", "Japanese");
        s.Phone.Tap("Update");
        s.Answer("Profile updated", "Ok");
        // No toolkit popup may stay open once the update alert is answered.
        Assert.Empty(CommunityToolkit.Maui.Views.Popup.Opened);
        // Reading the registration back from the server proves the edit reached it. Last name and
        // mobile phone must be kept as entered at sign-up.
        var reg = s.Registration(Email);
        Assert.Equal(("Rory", "Woods", "Japanese", "0812345678"), (reg.FirstName, reg.LastName, reg.Nationality, reg.MobilePhone));

        s.Phone.Back();
        // Refresh after Back must ask RTRegister again, so the new name shows only if the page
        // reloads from the server.
        s.Responsive("RTRegister", s.Phone.Refresh);
        Assert.Equal("GCAccountPage", s.PageName);
        Assert.Superset(new HashSet<string> { "Mr Rory Woods", "Japanese" }, s.Phone.Texts().ToHashSet());
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Contact_page_shows_the_course_email_and_website_and_opens_them()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        s.Phone.Tap("Account");
        // With CourseInformation dropped, the failed request must end in the connect-error alert,
        // not in a recorded error.
        s.Drop("CourseInformation");
        s.Phone.Tap("Contact");
        Assert.Empty(s.Phone.Errors);
        s.Answer("Error connect server.", "OK");
        s.Restore("CourseInformation");
        s.Phone.Back();
        // After Restore and Back, the same tap must load the contact page.
        s.Responsive("CourseInformation", () => s.Phone.Tap("Contact"));
        Assert.Equal("GCContactPage", s.PageName);
        Assert.Equal("info@talnera.example", s.Phone.Find<Label>("Label_Email").Text);
        Assert.Equal("http://www.talnera.example/", s.Phone.Find<Label>("Label_Website").Text);

        s.Phone.Tap("info@talnera.example");
        // Opened records each hand-off to another app. The e-mail entry begins with the address
        // and carries more after it.
        Assert.StartsWith("[email] to info@talnera.example ", s.Phone.Opened.Last());
        s.Phone.Tap("http://www.talnera.example/");
        Assert.Equal("http://www.talnera.example/", s.Phone.LastUrl);
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Log_out_returns_to_the_login_page_and_a_restart_stays_signed_out()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        s.Restart();
        s.LogIn(Email); // a known profile: the next start would sign in again
        s.Phone.Tap("Account");
        s.Phone.Tap("Logout");
        s.Answer("Are you sure you want to logout?", "Logout");
        Assert.Equal("INLoginPage", s.PageName);
        // After logout the window's root is a NavigationPage built on StartPage, with the login
        // page on top.
        Assert.IsType<Views.StartPage>(s.Phone.Do(() => ((NavigationPage)s.Phone.Window.Page).RootPage));
        // The stored individual Qid is emptied, and the restart below then stays on the login
        // page.
        Assert.Equal("", s.Phone.Do(Function.GetMSIndividualQid));

        s.Restart();
        Assert.Equal("INLoginPage", s.PageName);
        Assert.NotNull(s.Registration(Email)); // logging out keeps the account
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Remove_account_with_the_mailed_code_deletes_the_registration_and_returns_to_login()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        OpenRemovePage(s);
        Assert.Contains(Email, s.Phone.Texts());
        Assert.False(s.Phone.Find<Label>("Label_Resend").IsEnabled); // no second code for a while
        // No submit tap follows the digits; the success alert comes from typing the code alone.
        s.TypeCode(s.State.OtpFor(Email));
        s.Answer("Remove Account Success", "OK");
        Assert.Equal("INLoginPage", s.PageName);
        Assert.Null(s.Registration(Email));

        s.Restart();
        // A fresh start after removal must show no leftover alert.
        Assert.Null(s.Phone.CurrentAlert);
        Assert.Equal("INLoginPage", s.PageName);
        s.LogIn(Email); // the e-mail now starts over as a new user
        Assert.Equal("INCreateProfile", s.PageName);
        Assert.Empty(s.Phone.Errors);
    }

    // ---- the error paths these jobs rest on ----

    [Fact]
    public void A_wrong_code_on_the_remove_page_is_refused_and_cleared_and_the_right_one_then_works()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        OpenRemovePage(s);
        var code = s.State.OtpFor(Email);
        // The wrong code always differs from the real one: if the real code is 000000, then 111111
        // is typed.
        s.TypeCode(code == "000000" ? "111111" : "000000");
        s.Answer("The code is not correct", "OK");
        Assert.Equal("GCRemoveAccount", s.PageName);
        // All six boxes, Label_OTP_0 to Label_OTP_5, are cleared after the refusal.
        Assert.All(Enumerable.Range(0, 6), i => Assert.Equal("", s.Phone.Find<Label>("Label_OTP_" + i).Text));
        // The server keeps its pin after a wrong try, which is why the same code still works
        // below.
        Assert.NotEqual("", s.Registration(Email).Pin);

        // A digit followed by Delete must leave the boxes empty again, so the next six taps form
        // exactly the code.
        s.Phone.Tap("9");
        s.Phone.Tap("Delete");
        s.TypeCode(code);
        s.Answer("Remove Account Success", "OK");
        Assert.Null(s.Registration(Email));
    }

    [Fact]
    public void An_edit_with_the_first_name_empty_is_refused_on_the_phone()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        s.Phone.Tap("Account");
        s.Responsive("RTRegister", () => s.Phone.Tap("Edit Profile"));
        s.Phone.Type("Entry_fName", "");
        s.Phone.Tap("Update");
        // The refusal happens without any alert and without leaving the edit page.
        Assert.Null(s.Phone.CurrentAlert);
        Assert.Equal("GCEditProfilePage", s.PageName);
        // The server still holds the first name from sign-up, so nothing was sent.
        Assert.Equal("Tiger", s.Registration(Email).FirstName);
    }

    [Fact]
    public void Declining_the_logout_and_removal_questions_keeps_the_user_signed_in()
    {
        using var s = new AppSession();
        s.SignUp(Email);
        s.Phone.Tap("Account");
        s.Phone.Tap("Logout");
        s.Answer("Are you sure you want to logout?", "Cancel");
        s.Phone.Tap("Remove Account");
        s.Answer("Personal information All reservations and booking history will be deleted.", "No");
        Assert.Equal("GCAccountPage", s.PageName);
        // Cancel and No keep the phone's stored Qid equal to the server registration's Qid.
        Assert.Equal(s.Registration(Email).Qid, s.Phone.Do(Function.GetMSIndividualQid));
    }
}
