/*
 * Builds a profile-creation page that loads a nationality picker from a web API, checks the
 * entered fields, and posts a registration request. The constructor runs Start, which prefills the
 * email and loads nationalities. Clicked_Ok validates the fields and then calls Register. On an
 * empty server error, Register replaces the app's main page; otherwise it shows an alert. Both
 * requests share one HttpClient and overwrite the shared _URL and _Response fields.
 */
using System.Net.Http;
using System.Text;
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;

namespace MauiAppOnlineBooking.Views.INSystem;

public partial class INCreateProfile
{
    private readonly HttpClient _Client = new();
    private HttpResponseMessage _Response = new();
    /// <summary>
    /// The picker shows each record's name in list order, so the picker's SelectedIndex lines up
    /// with this list.
    /// </summary>
    private List<ms_nationality_get> _Nationality_List = [];
    private readonly Function _Functions = new();

    private string _URL = "";

    public INCreateProfile()
    {
        InitializeComponent();
        Start();
    }

    /// <summary>
    /// The constructor does not await this, so everything after the delay finishes after
    /// construction returns. A null list leaves the picker without items.
    /// </summary>
    public async void Start()
    {
        Entry_Email.Text = Function.GetEmail();
        await Task.Delay(5);
        _Nationality_List = MSNationalityGet().Result;

        if (_Nationality_List != null)
        {
            var nationalities = new List<string>();
            foreach (var item in _Nationality_List)
            {
                nationalities.Add(item.name);
            }

            Picker_Nationality.ItemsSource = nationalities;
        }
    }

    private void Tap_PopAsync(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }

    /// <summary>
    /// Fields are checked in form order. The first empty one gets focus and stops the handler, so
    /// Register runs only when every check passes.
    /// </summary>
    private void Clicked_Ok(object sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(Entry_Title.Text))
        {
            Entry_Title.Focus();
            return;
        }

        if (string.IsNullOrEmpty(Entry_fName.Text))
        {
            Entry_fName.Focus();
            return;
        }

        if (string.IsNullOrEmpty(Entry_lName.Text))
        {
            Entry_lName.Focus();
            return;
        }

        if (string.IsNullOrEmpty(Entry_Email.Text))
        {
            Entry_Email.Focus();
            return;
        }

        if (!Function.IsValidEmail(Entry_Email.Text))
        {
            DisplayAlert("Message", "Invalid email format", "OK");
            return;
        }
        
        // SelectedIndex is -1 while nothing has been picked.
        if (Picker_Nationality.SelectedIndex == -1 || _Nationality_List.Count == 0)
        {
            Picker_Nationality.Focus();
            return;
        }

        if (string.IsNullOrEmpty(Entry_MobilePhone.Text))
        {
            Entry_MobilePhone.Focus();
            return;
        }
        
        // The email sent comes from Function.GetEmail(), not from Entry_Email's current text.
        Register(Entry_Title.Text, Entry_fName.Text, Entry_lName.Text, Function.GetEmail(), Picker_Nationality.SelectedItem.ToString(), Entry_MobilePhone.Text, _Functions.GetIPForField().Result);
    }

    /// <summary>
    /// Returns null on a non-success status or on any exception, including bad JSON. The body goes
    /// through Function.ClearJsonString before it is parsed.
    /// </summary>
    public async Task<List<ms_nationality_get>?> MSNationalityGet()
    {
        try
        {
            _URL = $"{Function.GetApiFix()}MSNationalityGet";
            _Response = _Client.GetAsync(_URL).Result;
            if (_Response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<List<ms_nationality_get>>(Function.ClearJsonString(
                    await _Response.Content.ReadAsStringAsync()))!;
            }
        }
        catch
        {
        }

        return null;
    }

    /// <summary>
    /// A response whose error field is empty counts as success. Any exception, including a null
    /// result, shows the generic Fail alert.
    /// </summary>
    public async void Register(string title, string firstName, string lastName, string email, string nationality, string mobilePhone, string ip)
    {
        try
        {
            _URL = $"{Function.GetApiFix()}RTRegister";
            var json = JsonConvert.SerializeObject(new rt_register_post
            {
                email = email,
                title = title,
                firstName = firstName,
                lastName = lastName,
                nationality = nationality,
                mobilePhone = mobilePhone,
                pass = "",
                ip = ip
            });

            var content = new StringContent(json, Encoding.UTF8, "application/json");
            _Response = _Client.PostAsync(_URL, content).Result;
            var resultJson = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));

            if (string.IsNullOrEmpty(resultJson!.error))
            {
                // Replacing MainPage discards this page's navigation stack, so Back cannot return
                // to the form.
                Application.Current!.MainPage = new NavigationPage(new INGolfCoursePage());
            }
            else
            {
                await DisplayAlert("Message", Function.GetLgFormString(resultJson.error, 1), "Close");
            }
        }
        catch
        {
            await DisplayAlert("Message", "Fail", "Close");
        }
    }
}
