/*
 * Shows the current course's logo and name, then, only if the connection check returns "1",
 * fetches that course's contact details from the API and fills the email and website labels.
 * Tapping those labels opens an email draft or the website, and the back tap goes up one Shell
 * route level.
 */
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCContactPage : ContentPage
{
    private readonly HttpClient _Client = new();
    HttpResponseMessage _Response = new();
    Function _Functions = new();
	private string _URL = "";
    private string res_connect = "";

    public GCContactPage()
	{
		InitializeComponent();
        Image_LogoCourse.Source = Function.GetLogoCompanyCourseImage();
        Label_Contact_Course.Text = Function.GetCompanyName();
       
        // Waits on the connection check with .Result inside the constructor; any result other than
        // "1" leaves the email and website labels unfilled.
        res_connect = _Functions.CheckConnectFix().Result;
        if (res_connect == "1")
        {
            ContactList(Function.GetGolfCourseCodeCurrent());
        }
    }
    /// <summary>
    /// Being async void, the constructor does not wait for this, so the labels fill after the page
    /// is built. Any exception, including a null deserialized result, ends in one alert.
    /// </summary>
    public async void ContactList(string cbcode)
    {
        try
        {
            _URL = string.Format($"{Function.GetApi()}CourseInformation?cbcode={cbcode}");
            _Response = await _Client.GetAsync(_URL);
            var data = JsonConvert.DeserializeObject<course_information>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            Label_Email.Text = data.email;
            Label_Website.Text = data.website;
        }
        catch
        {
            await DisplayAlert("Message", "Error connect server.", "OK");
        }
    }
    async void Tap_PopAsync(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
    async void Tap_Email(object sender, TappedEventArgs e)
    {
        // The email label's current text becomes the only recipient, so the draft is addressed to
        // whatever the lookup filled in.
        var recipients = new List<string>();
        recipients.Add(Label_Email.Text);
        await Function.OpenSendEmail("","",recipients);
         
    }

    void Tap_Website(object sender, TappedEventArgs e)
    {
        _Functions.OpenUrl(Label_Website.Text);
    }
}
