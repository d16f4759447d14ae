/*
 * Opens a payment page in the system browser for the current course code, voucher and payment
 * type, then polls a booking web service once a second for that voucher. Polling ends when the
 * first returned row reads "Paid", when the service yields null, when an exception occurs, when
 * the attempt limit runs out, or when one of the buttons sets the shared stop flag. Success fills
 * a summary panel; every other ending except the buttons shows the fail panel. Each button
 * replaces the main page with a ShellPage.
 */
using Newtonsoft.Json;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCPayment : ContentPage
{
    /// <summary>
    /// Set by the buttons and read only after each one-second delay, so a running poll stops at the
    /// end of its current pass.
    /// </summary>
    bool _Check_Break_Loop = false;
    readonly HttpClient _Client = new();
    HttpResponseMessage _Response = new();
    /// <summary>
    /// Shared by GetPayment and the poll loop, each of which overwrites it.
    /// </summary>
    string _URL = "";

    public GCPayment()
	{
        InitializeComponent();

        Image_Logo.Source = Master.Functions.Function.GetLogoCompanyCourseImage();

        // open_url is async void, so the constructor returns before the browser opens or polling
        // begins.
        Start();
    }

    void Start()
    {
        open_url();
    }

    async void open_url()
    {
        try
        {
            Uri uri = new(GetPayment(Master.Functions.Function.GetMSUrlPayment(),
                Master.Functions.Function.GetGolfCourseCodeCurrent(),
                Master.Functions.Function.GetVoucher(),
                Master.Functions.Function.GetPaymentType()));

            BrowserLaunchOptions options = new()
            {
                LaunchMode = BrowserLaunchMode.SystemPreferred,
                TitleMode = BrowserTitleMode.Default,
                PreferredToolbarColor = Colors.Violet
            };

            await Browser.Default.OpenAsync(uri, options);

            // Polling starts only once OpenAsync has finished.
            WSBookTimeGetVoucher(Master.Functions.Function.GetGolfCourseCodeCurrent()
                , Master.Functions.Function.GetVoucher());
        }
        catch (Exception ex)
        {
            DisplayAlert("Message", ex.Message, "Close");
        }
    }

    async void WSBookTimeGetVoucher(string cbcode, string voucher)
    {
        try
        {   
            // Allows 60*20 = 1200 passes of at least one second each, so about twenty minutes at
            // most.
            for(int i=0; i<60*20; ++i)
            {
                // Reveals the leave-without-waiting button after about thirty seconds of polling.
                if(i == 30)
                {
                    Grid_Button_WaitPaymentBack.IsVisible = true;
                }

                _URL = String.Format("{0}WSBookTimeGetVoucher?cbcode={1}&&voucher={2}",
                Master.Functions.Function.GetApi(),
                cbcode,
                voucher);


                // Each poll's response is awaited, so the page and its buttons answer meanwhile.
                _Response = await _Client.GetAsync(_URL);

                if (_Response.IsSuccessStatusCode)
                {
                    List<Master.Api.ws_book_get> list_ws_book_get = JsonConvert.DeserializeObject<List<Master.Api.ws_book_get>>
                        (Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));

                    if (list_ws_book_get != null)
                    {
                        // Only the first row decides the result. A non-"Paid" status breaks out of
                        // the foreach and polling continues. An empty list or a failed HTTP status
                        // also just waits and retries.
                        foreach (var item in list_ws_book_get)
                        {
                            if (!item.status.Equals("Paid")) break;

                            SetDataPayment(list_ws_book_get);
                            return;
                        }
                    }
                    else
                    {
                        // A null result, for example a body of "null", ends polling at once with
                        // the fail panel.
                        DisplayAlert("Message", "Not Paid", "OK");

                        StackLayout_Loading.IsVisible = false;
                        StackLayout_Fail.IsVisible = true;

                        return;
                    }
                }

                await Task.Delay(1000);

                if (_Check_Break_Loop == true) break;
            }

            StackLayout_Loading.IsVisible = false;
            StackLayout_Fail.IsVisible = true;

        }
        catch
        {
            // Network, JSON and price-parsing errors all end up here, including those thrown
            // inside SetDataPayment.
            StackLayout_Loading.IsVisible = false;
            StackLayout_Fail.IsVisible = true;
        }
    }

    /// <summary>
    /// Voucher, date, status and both timestamps end up holding the last row's values. Tee times
    /// are concatenated and prices summed across all rows.
    /// </summary>
    public void SetDataPayment(List<Master.Api.ws_book_get> list_ws_book_get)
    {
        short count = 0;
        double sum = 0;

        foreach (Master.Api.ws_book_get item in list_ws_book_get)
        {
            Label_Voucher.Text = item.voucher;
            Label_Date.Text = Master.Functions.Function.DateToStr(Master.Functions.Function.DatetimeToDatetime(item.teetime));

            // With count starting at 0, a comma is added before every tee time but the first, so
            // three rows read "A, B, C".
            if (count != 0) Label_Teetime.Text += ", ";

            Label_Teetime.Text += Master.Functions.Function.DateTimeToTime
                (Master.Functions.Function.DatetimeToDatetime(item.teetime))
                +"("
                + item.course
                + ") (" + item.count + " Golfers) ";

            Label_Status.Text = item.status;
            Label_PayDate.Text = DatetimeToDatetimeForPaymentFileOnly(item.pay_date);
            Label_Timestamp.Text = DatetimeToDatetimeForPaymentFileOnly(item.timestamp);

            // Parsed in the device's current culture, so a price such as "1,500.00" may parse
            // differently or throw, depending on the locale.
            sum += double.Parse(item.price);

            ++count;
        }

        Label_SumPrice.Text = Master.Functions.Function.NumberFormat(sum);

        Label_payment_successful.IsVisible = true;
        StackLayout_Loading.IsVisible = false;
        StackLayout_Fail.IsVisible = false;
        Frame_Success.IsVisible = true;
    }

    public string GetPayment(string url_payment, string cbcode, string voucher, 
        string payment_type)
    {
        _URL = $"{url_payment}?cbcode={cbcode}&voucher={voucher}" +
               $"&payment_type={payment_type}";

        return _URL;
    }

    async void Clicked_Continue(object sender, EventArgs e)
    {
        ActivityIndicator_LoadingFail.IsVisible = true;

        // Keeps the indicator visible for one second before the page is replaced.
        await Task.Delay(1000);

        _Check_Break_Loop = true;

        Application.Current.MainPage = new ShellPage();
    }

    async void Clicked_Back(object sender, EventArgs e)
    {
        ActivityIndicator_LoadingPayment.IsVisible = true;

        await Task.Delay(1000);

        _Check_Break_Loop = true;

        Application.Current.MainPage = new ShellPage();
    }

    async void Clicked_WaitPaymentBack(object sender, EventArgs e)
    {
        _Check_Break_Loop = true;

        Application.Current.MainPage = new ShellPage();
    }

    string DatetimeToDatetimeForPaymentFileOnly(string datetime)
    {
        try
        {
            // Only the exact pattern "yyyy-MM-dd HH:mm" is accepted. Any other text, including
            // null, is caught and returns "", which leaves the label blank.
            DateTime date1 = DateTime.ParseExact(datetime, "yyyy-MM-dd HH:mm",
                    new System.Globalization.CultureInfo("en-US"));

            if (date1 == DateTime.MinValue) return "";

            return date1.ToString("dd/MM/yyyy HH:mm",
                new System.Globalization.CultureInfo("en-US"));
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Returning true consumes the hardware back button, so the page can be left only through its
    /// own buttons.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return true;
    }
}
