/*
 * Fetches a policy HTML fragment from the server and shows it in a web view. MSGetPolicy downloads
 * the text, and ClearJsonStringTermsOfUser unwraps it. The result is placed in a full-height HTML
 * page, and a tap pops the page.
 */
using Master.Functions;
using System;
using System.Threading.Tasks;

namespace MauiAppOnlineBooking.Views.INSystem;

public partial class INPrivacyPolicyPage : ContentPage
{
    HttpClient _Client = new HttpClient();
    HttpResponseMessage _Response = new HttpResponseMessage();
    string _URL = "";

    public INPrivacyPolicyPage()
    {
        InitializeComponent();
        // The page opens at once and the policy fills the web view when its request returns. On
        // any failure the web view shows an empty div.
        Dispatcher.Dispatch(async () => VerticalStackLayout_TermsOfUser.Source = new HtmlWebViewSource { Html = $"<HTML style='height: 100%;'><BODY  style='height: 100%;'><div>" + await MSGetPolicy() +"</div></BODY></HTML>" });
    }

    void Tap_PopAsync(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }
    public async Task<string> MSGetPolicy()
    {
        try
        {
            _URL = string.Format("{0}MSGetPolicy", Function.GetApiFix());
            _Response = await _Client.GetAsync(_URL);
            // The body is read whatever the status code, and an exception, including one from the
            // cleaner, yields an empty string.
            return ClearJsonStringTermsOfUser(await _Response.Content.ReadAsStringAsync());
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// The longer escape sequences are removed before the lone-backslash pass so they still match.
    /// </summary>
    public static string ClearJsonStringTermsOfUser(string json)
    {
        json = json.Replace("\\r\\n", "");
        json = json.Replace("\\\\r\\\\n", "");
        json = json.Replace("\\\\\\\\\\\\\\\"", string.Empty);
        json = json.Replace("\\\\\\\\\\\\\\'", string.Empty);
        json = json.Replace("\\", string.Empty);
        json = json.Trim();
        // Removes the first and last characters, the surrounding quotes, so "\"<p>Hi</p>\""
        // becomes "<p>Hi</p>". A trimmed string shorter than two characters throws here.
        return json.Substring(1, json.Length - 2);
    }
}
