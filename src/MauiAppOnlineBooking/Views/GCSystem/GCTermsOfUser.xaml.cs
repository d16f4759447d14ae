using Master.Functions;
using System.Net.Http.Json;
using System.Text.Json;

namespace MauiAppOnlineBooking.Views.GCSystem
{
	public partial class GCTermsOfUser : ContentPage
	{
		private readonly HttpClient _Client = new();
		private HttpResponseMessage _Response = new();
		private string _URL = "";
		
		public GCTermsOfUser ()
		{
			InitializeComponent();
			
			var htmlSource = new HtmlWebViewSource();
			// The page opens at once and the body is set when the request returns, so the WebView
			// shows whatever text came back; on any failure that is an empty div.
			Dispatcher.Dispatch(async () => htmlSource.Html = $"<HTML style='height: 100%;'><BODY  style='height: 100%;'><div>{ await MSConfigMsg(Function.GetGolfCourseCodeCurrent(), "Conditions")}</div></BODY></HTML>");
			VerticalStackLayout_TermsOfUser.Source = htmlSource;
		}

		void Tap_PopAsync(object sender, EventArgs e)
		{
			Shell.Current.GoToAsync("..");
		}

		public async Task<string> MSConfigMsg(string cbcode, string topic)
		{
			try
			{
				_URL = $"{Function.GetApi()}MSConfigMsg?cbcode={cbcode}&topic={topic}";

				// Any network or HTTP failure lands in the catch and yields an empty string.
				_Response = await _Client.GetAsync(_URL);

				return ClearJsonStringTermsOfUser(await _Response.Content.ReadAsStringAsync());
			}
			catch (Exception ex)
			{
				return "";
			}
		}

		/// <summary>
		/// Input shorter than two characters after trimming makes Substring throw, which
		/// MSConfigMsg turns into an empty string.
		/// </summary>
		public static string ClearJsonStringTermsOfUser(string json)
		{
			// Replace Page Breaks
			json = json.Replace("\\\\r\\\\n", "");

			// Replace Double Quotes
			json = json.Replace(@"\\\\\\\""", string.Empty);

			// Replace Single Quotes
			json = json.Replace(@"\\\\\\\'", string.Empty);

			// Replace Backslashes
			json = json.Replace(@"\", string.Empty);

			// If needed, remove the first and last characters from the string
			return json.Trim().Substring(1, json.Trim().Length - 2);
		}



	}
}
