/*
 * Home screen that shows the course logo, sends the booking button to the booking tab and opens
 * information pages in an external browser. Before switching tabs, Button_Booking records "button"
 * through Function.SetBookingInPage. OnAppearing clears that marker each time this page shows
 * again, so the marker holds only after the user leaves through the button.
 */
#pragma warning disable IDE0060
using Master.Functions;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCHomePage : ContentPage
{
    public GCHomePage()
    {
        InitializeComponent();

        Image_Logo.Source = Function.GetLogoCompanyCourseImage();
    }

    private void Button_Booking(object sender, EventArgs e)
    {
        Function.SetBookingInPage("button");
        Shell.Current.GoToAsync("//tab_booking");
    }

    private void Tapped_Aboutus(object sender, TappedEventArgs e) => open_url("http://www.course-site.example/about-en/");

    private void Tapped_Promotion(object sender, TappedEventArgs e) => open_url("http://www.course-site.example/nightgolf-en/");

    private void Tapped_Rates(object sender, TappedEventArgs e) => open_url("http://www.course-site.example/rate-en/");

    private void Tapped_PrettyCaddy(object sender, TappedEventArgs e) => open_url("http://www.course-site.example/prettycaddies-en/");

    private void Tapped_Member(object sender, TappedEventArgs e) => open_url("http://www.course-site.example/member-en/");

    private async void open_url(string url)
    {
        try
        {
            var uri = new Uri(url);
            var options = new BrowserLaunchOptions
            {
                LaunchMode = BrowserLaunchMode.External,
                TitleMode = BrowserTitleMode.Show,
                PreferredToolbarColor = Colors.Violet
            };
            await Browser.Default.OpenAsync(uri, options);
        }
        catch (Exception x)
        {
            // An invalid URI or a failed launch is shown as an alert with the exception message
            // instead of propagating.
            DisplayAlert("Message", x.Message, "Close");
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Function.SetBookingInPage("");
    }
}
