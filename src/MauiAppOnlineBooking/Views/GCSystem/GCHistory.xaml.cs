/*
 * Lists the current member's booking history for the current golf course and opens a detail page
 * for a tapped entry. Loading starts one second after construction and again on pull-to-refresh.
 * GetListHistory fetches and deserializes the records, and SetData builds one tappable frame per
 * record. ShowHistoryListNull shows an empty-state message when there is nothing to show or the
 * request fails. Each frame packs its record into ClassId, which OnTappListHistory splits back
 * into values stored through Function before navigating.
 */
#pragma warning disable IDE0051,IDE0060
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;
using System.Net.Http;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCHistory : ContentPage
{
    /// <summary>
    /// One client is reused for every load of this page, while _Response and _URL are overwritten
    /// on each call.
    /// </summary>
    private readonly HttpClient _Client = new HttpClient();
    private HttpResponseMessage _Response = new HttpResponseMessage();
    private string _URL = "";

    public GCHistory()
    {
        InitializeComponent();

        // Start is async void and not awaited, so the constructor returns before any data is
        // requested.
        Start();
    }

    private void Tap_PopAsync(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }

    private async void Start()
    {
        // The one-second delay runs before every load, including a pull-to-refresh.
        await Task.Delay(1000);
        GetListHistory();
    }

    private async void GetListHistory()
    {
        try
        {
            // Clearing first makes each load replace the list instead of appending to it, and it
            // also removes any earlier empty-state panel.
            StackLayout_ListBook.Clear();
            // Both query values come from state held in Function, so they must be set before this
            // page loads.
            _URL = $"{Function.GetApi()}WSBookTimeGetRegister?cbcode={Function.GetGolfCourseCodeCurrent()}&register_qid={Function.GetMSIndividualQid()}";
            _Response = await _Client.GetAsync(_URL);

            if (_Response.IsSuccessStatusCode)
            {
                // The body passes through Function.ClearJsonString before being deserialized, and
                // a parse error lands in the catch below.
                List<ws_book_get> Data = JsonConvert.DeserializeObject<List<ws_book_get>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                RefreshView_History.IsRefreshing = false;
                SetData(Data);
            }
            else
            {
                ShowHistoryListNull();
            }
        }
        catch
        {
            // A network error, a parse error or any other exception is handled the same way as a
            // history with no entries.
            ShowHistoryListNull();
        }
    }

    private void ShowHistoryListNull()
    {
        RefreshView_History.IsRefreshing = false;
        ActivityIndicator_Wait.IsVisible = false;

        StackLayout_ListBook.Add(new StackLayout
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Children =
            {
                new Image { Source = "icon_list_is_empty_outline.png" },
                new Label { Text = "You don't have a booking history yet." }
            }
        });
    }

    private void SetData(List<ws_book_get> Data)
    {
        // A null result, as a JSON null body would give, and an empty list both show the
        // empty-state panel.
        if (Data == null || Data.Count == 0)
        {
            ShowHistoryListNull();
            return;
        }

        // ClassId joins nine values with underscores, so qid 12 with status M gives
        // "12_<voucher>_<date>_M_...", and index 3 of the split is the status checked on tap.
        foreach (ws_book_get item in Data)
        {
            // The nine fields are the ones OnTappListHistory reads back; field 6 is the course.
            Frame frame = new Frame
            {
                ClassId = $"{item.qid}_{item.voucher}_{Function.DatetimeToDate(item.teetime)}_{item.status}_{item.pay_date}_{item.timestamp}_{item.course}_{item.status_dtl}_{item.payment_type}",
                Style = (Style)Application.Current.Resources["Style_Frame_ReportList"],
                Padding = 10,
                Margin = new Thickness(10, 0, 10, 10),
                Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Label { Text = item.voucher, FontAttributes = FontAttributes.Bold },
                                new Label { Text = item.status_dtl, TextColor = Color.FromArgb(Function.GetColorPaymentStatus(item.status)), HorizontalOptions = LayoutOptions.EndAndExpand }
                            }
                        },
                        new Label { Text = Function.DatetimeToDate(item.teetime) + " " + Function.StringDatetimeToTime(item.teetime) + "(" + item.course + ")" },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Label { Text = item.count + " Golfers" },
                                new Label { Text = Function.NumberFormat(item.price) + " THB", HorizontalOptions = LayoutOptions.EndAndExpand }
                            }
                        }
                    }
                }
            };
            // The tap handler reads ClassId back from its sender, so each frame gets its own
            // recognizer wired to OnTappFrame.
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += OnTappFrame;
            frame.GestureRecognizers.Add(tap);
            StackLayout_ListBook.Add(frame);
        }
    }

    /// <summary>
    /// A refresh goes through Start, so it also waits one second, and the spinner is turned off
    /// later in GetListHistory or ShowHistoryListNull.
    /// </summary>
    private async void Refreshing_History(object sender, EventArgs e) => Start();

    /// <summary>
    /// Event when Tapp List
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void OnTappFrame(Object sender, EventArgs e)
    {
        // Exceptions raised before OnTappListHistory first awaits, such as a sender that is not a
        // Frame, are swallowed here.
        try { OnTappListHistory((sender as Frame).ClassId); } catch { }
    }

    private async void OnTappListHistory(String classId)
    {
        // Only records whose status is M, S or O open the detail page, and a tap on any other
        // status does nothing.
        if (classId.Split('_')[3] != "M" && classId.Split('_')[3] != "S" && classId.Split('_')[3] != "O") { return; }

        // Indexes 0 to 5, 7 and 8 are stored through Function, and index 6 is not stored.
        Function.SetQidTeetime(classId.Split('_')[0]);
        Function.SetVoucher(classId.Split('_')[1]);
        Function.SetDateVoucher(classId.Split('_')[2]);
        Function.SetStatusVoucher(classId.Split('_')[3]);
        Function.SetPayDateVoucher(classId.Split('_')[4]);
        Function.SetTransactionDateVoucher(classId.Split('_')[5]);
        Function.SetStatusDtlVoucher(classId.Split('_')[7]);
        Function.SetPaymentType(classId.Split('_')[8]);
        // The route carries no parameters, so the values set above are all that is handed over.
        await Shell.Current.GoToAsync("GCDetailItemcodePage");
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true consumes the hardware back button, which leaves the Tap_PopAsync handler
        // as the way back.
        return true;
    }
}
