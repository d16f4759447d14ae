/*
 * Shows one golf booking voucher and lets the user move or cancel it. The constructor fills the
 * header labels from voucher values held by Master.Functions.Function. It then fetches the booking
 * rows through WSBookDetailItemcode and passes them to SetBookingInfoList, which builds the
 * per-teetime frames, and to SetStatusCancel, which sets up the move controls. When a move is
 * allowed, SetStatusCancel starts WSMoveCancelCondition, which stores the move date range and
 * shows the conditions. Cancelling posts through WSBookCancel, shows the reply, then fetches the
 * details again to refresh the move controls. Every request overwrites the shared _URL and
 * _Response fields.
 */
using System.Text;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCDetailItemcodePage : ContentPage
{
    /// <summary>
    /// One client is reused for every request this page makes.
    /// </summary>
    readonly HttpClient _Client = new();
    /// <summary>
    /// Holds the response of whichever request ran last; each web-service method overwrites it
    /// before reading it.
    /// </summary>
    HttpResponseMessage _Response = new();
    string _URL = "";

    public GCDetailItemcodePage()
    {
        InitializeComponent();
        Label_Voucher.Text = Master.Functions.Function.GetVoucher();
        Label_Voucher.TextColor = Color.FromHex("#ff0000");
        Label_Date.Text = Master.Functions.Function.GetDateVoucher();
        Label_Status.Text = Master.Functions.Function.GetStatusDtlVoucher();
        // The colour is looked up from the voucher's status code, while the text comes from the
        // detailed status string.
        Label_Status.TextColor = Color.FromArgb(Master.Functions.Function.GetColorPaymentStatus(Master.Functions.Function.GetStatusVoucher()));
        // An empty stored value is shown as "-"; the getter is called twice, once to test and once
        // to display.
        Label_PayDate.Text = Master.Functions.Function.GetPayDateVoucher() == "" ? "-" : Master.Functions.Function.GetPayDateVoucher();
        Label_PaymentType.Text = Master.Functions.Function.GetPaymentType() == "" ? "-" : Master.Functions.Function.GetPaymentType();
        Label_TransactionDate.Text = Master.Functions.Function.GetTransactionDateVoucher();
        // Booking rows are fetched once the page is shown and filled in when they arrive. A null
        // result, from a failed request or any exception, is handled by both setters below.
        Dispatcher.Dispatch(async () =>
        {
            List<Master.Api.ws_book_detail>? WS = await WSBookDetailItemcode(Master.Functions.Function.GetGolfCourseCodeCurrent(), Master.Functions.Function.GetVoucher(),Master.Functions.Function.GetQidTeetime());
            SetBookingInfoList(WS);
            SetStatusCancel(WS);
        });
    }


    void Tap_PopAsync(object sender, EventArgs e)
    {
        // ".." pops back to the previous page in the Shell navigation stack.
        Shell.Current.GoToAsync("..");
    }

    void Clicked_Move(object sender, EventArgs e)
    {
        // GCMoveTeetimePage can rely on the move date range that WSMoveCancelCondition stored when
        // move_status was "y".
        Shell.Current.GoToAsync("GCMoveTeetimePage");
    }

    async void Clicked_Cancel(object sender, EventArgs e)
    {
        // Nothing is sent unless the user answers Yes.
        if (await DisplayAlert("Message", "Do you want to cancel your booking?", "Yes", "No"))
        {
            // The alert shows the server's success or error text, or the fixed fallback message if
            // the request threw.
            await DisplayAlert("Message", await WSBookCancel(Master.Functions.Function.GetGolfCourseCodeCurrent(), Master.Functions.Function.GetMSIndividualQid(), Master.Functions.Function.GetVoucher(), Master.Functions.Function.GetQidTeetime()), "OK");
            // Only the move controls are refreshed here; the booking frames built earlier are left
            // as they are.
            SetStatusCancel(await WSBookDetailItemcode(Master.Functions.Function.GetGolfCourseCodeCurrent(), Master.Functions.Function.GetVoucher(), Master.Functions.Function.GetQidTeetime()));
        }

    }

    /// <summary>
    /// Returns the booking rows for one voucher and teetime, or null for a non-success status, JSON
    /// that deserializes to null, or any exception, so callers never see a throw.
    /// </summary>
    async Task<List<Master.Api.ws_book_detail>?> WSBookDetailItemcode(string cbcode, string voucher , string itemcode)
    {
        try
        {
            _URL = string.Format("{0}WSBookDetailItemcode?cbcode={1}&voucher={2}&itemcode={3}", Master.Functions.Function.GetApi(), cbcode, voucher, itemcode);
            _Response = await _Client.GetAsync(_URL);

            if (_Response.IsSuccessStatusCode)
            {
                // The raw body is passed through ClearJsonString before Newtonsoft parses it as a
                // list.
                List<Master.Api.ws_book_detail>? ws_book_detail = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Master.Api.ws_book_detail>?>(Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                if (ws_book_detail != null)
                {
                    return ws_book_detail;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// As an async void method it runs fire-and-forget from SetStatusCancel, and callers cannot
    /// observe when it finishes or whether it failed.
    /// </summary>
    async void WSMoveCancelCondition(string cbcode, string ms_individual_qid, string booking_number, string itemcode)
    {
        try
        {
            _URL = string.Format("{0}WSMoveCancelCondition?cbcode={1}&&ms_individual_qid={2}&&booking_number={3}&&itemcode={4}",
                Master.Functions.Function.GetApi(),
                cbcode,
                ms_individual_qid,
                booking_number,
                itemcode
                );

            _Response = await _Client.GetAsync(_URL);
            if (_Response.IsSuccessStatusCode)
            {
                Master.Api.ms_rt? ms_Rt = Newtonsoft.Json.JsonConvert.DeserializeObject<Master.Api.ms_rt?>(Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                if (ms_Rt != null)
                {
                    // A non-empty error, a null result, a failed status or an exception all leave
                    // the dates and the web view unchanged, with nothing shown to the user.
                    if (string.IsNullOrEmpty(ms_Rt.error))
                    {
                        // qid carries the move range as two parts joined by '-': the first part
                        // becomes the minimum move date and the second the maximum.
                        Master.Functions.Function.SetMinimumDateMove(ms_Rt.qid.Split('-')[0]);
                        Master.Functions.Function.SetMaximumDateMove(ms_Rt.qid.Split('-')[1]);
                        // The success text is wrapped as the body of a small HTML page, so any
                        // markup it contains is rendered by the WebView.
                        HtmlWebViewSource HTML = new HtmlWebViewSource
                        {
                            Html = "<HTML><BODY><div>" + ms_Rt.success + "</div></BODY></HTML>"
                        };
                        WebView_WSMoveCancelCondition.Source = HTML;
                    }
                }
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Returns the text to show the user: the server's success text when error is empty, otherwise
    /// its error text, or the fixed retry message when an exception is raised.
    /// </summary>
    async Task<string> WSBookCancel(string cbcode, string individual_qid, string booking_number, string itemcode)
    {
        try
        {
            _URL = string.Format("{0}WSBookCancel", Master.Functions.Function.GetApi());
            var ws_Cancel = new Master.Api.ws_book_cancel
            {
                cbcode = cbcode,
                individual_qid = individual_qid,
                booking_number = booking_number,
                itemcode = itemcode
            };

            // The request object is sent as a JSON body rather than as query parameters.
            var StringContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(ws_Cancel), Encoding.UTF8, "application/json");
            _Response = await _Client.PostAsync(_URL, StringContent);
            // The body is read whatever the status code, so the server's own error text can reach
            // the user.
            Master.Api.ms_rt? ms_Rt = Newtonsoft.Json.JsonConvert.DeserializeObject<Master.Api.ms_rt?>(Master.Functions.Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));

            if (string.IsNullOrEmpty(ms_Rt.error))
            {
                return ms_Rt.success;
            }
            else
            {
                return ms_Rt.error;
            }

        }
        catch
        {
            return "It cannot be canceled. Please try again.";
        }
    }

    /// <summary>
    /// Each branch of the switch returns, so only the first row's move_status is ever examined.
    /// </summary>
    public void SetStatusCancel(List<Master.Api.ws_book_detail> list_ws_book_detail)
    {
        if(list_ws_book_detail != null && list_ws_book_detail.Count > 0)
        {
            foreach (Master.Api.ws_book_detail item in list_ws_book_detail)
            {            
                switch (item.move_status)
                {
                    // Move is allowed: the button is enabled and the move conditions are fetched.
                    case "y":
                        Button_Move.IsEnabled = true;
                        Button_Move.BackgroundColor = (Color)Application.Current.Resources["Color_Button_Move"];
                        WSMoveCancelCondition(Master.Functions.Function.GetGolfCourseCodeCurrent(), Master.Functions.Function.GetMSIndividualQid() ,Master.Functions.Function.GetVoucher(), Master.Functions.Function.GetQidTeetime());
                        return;
                    // Move is not allowed: the button and the whole conditions area are hidden.
                    case "n":
                        Button_Move.IsEnabled = false;
                        Button_Move.BackgroundColor = (Color)Application.Current.Resources["color_disable"];
                        Label_Condition.IsVisible = false;
                        Frame_WSMoveCancelCondition.IsVisible = false ;
                        WebView_WSMoveCancelCondition.IsVisible = false;
                        Button_Move.IsVisible = false;
                        return;
                    // Any other status leaves every control as it was.
                    default:
                        return;
                }

            }
        }
        else
        {
            Label_Condition.IsVisible = false;
            Frame_WSMoveCancelCondition.IsVisible = false;
            WebView_WSMoveCancelCondition.IsVisible = false;
            Button_Move.IsVisible = false;
            Button_Move.IsEnabled = false;
            Button_Move.BackgroundColor = (Color)Application.Current.Resources["color_disable"];
        }
    }

    /// <summary>
    /// Rows with the same teetime share one frame, wherever they stand in the list. The layout
    /// defines only frames 0 and 1, so a third distinct teetime would look up names that do not
    /// exist.
    /// </summary>
    public void SetBookingInfoList(List<Master.Api.ws_book_detail> list_ws_book_detail)
    {
        // i counts rows already placed in the current teetime group, and index is the frame number
        // used in the element names.
        short i = 0;
        short index = 0;
        // Starts empty so the first row never counts as a change of teetime.
        string temp_teetime = "";
        decimal sum = 0;
        decimal sum_price = 0;

        if (list_ws_book_detail != null)
        {
            // Rows are taken teetime by teetime (in order of first appearance), so each teetime's
            // rows are consecutive and get one frame.
            foreach (Master.Api.ws_book_detail item in list_ws_book_detail.GroupBy(x => x.teetime).SelectMany(x => x))
            {
                StackLayout Sl_Head = new() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
                StackLayout Sl_Body = new() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, -4, 0, -4) };
                // A change of teetime after the first group moves to the next frame and restarts
                // the row count.
                if (temp_teetime != item.teetime && temp_teetime != "")
                {
                    i = 0;
                    index = (short)(index + 1);
                }
                // Elements are looked up by name, so the frame, its stack and its sum label must
                // all exist in the layout with the same numeric suffix.
                Frame Frame_info = (FindByName("Frame_BookingTeetime_" + index) as Frame);
                StackLayout Sl_Info = (FindByName("StackLayout_BookingTeetime_" + index) as StackLayout);
                Label Lb_Sum = (FindByName("Label_Sum_" + index) as Label);
                Frame_info.IsVisible = true;

                // Only the first row of each group writes the header and total. Example: rows A
                // 100, B 200, A 300 are taken as A 100, A 300, B 200. Frame 0 shows "2 Golfers"
                // and a total of 400, and frame 1 shows "1 Golfers" and 200.
                if (i == 0)
                {
                    int golfers = 0;
                    // Golfer count and price total come from a scan of the whole list, not from
                    // the rows placed so far.
                    foreach (Master.Api.ws_book_detail item2 in list_ws_book_detail)
                    {
                        if (item.teetime == item2.teetime)
                        {
                            sum_price = sum_price + item2.price;
                            golfers++;
                        }
                    }
                    temp_teetime = item.teetime;
                    Sl_Head.Add(new Label() { Text = Master.Functions.Function.StringDatetimeToTime(item.teetime) + "(" + item.course + ")", Style = (Style)Application.Current.Resources["Style_Label_Head"] });
                    Sl_Head.Add(new Label() { Text = golfers.ToString() + " Golfers", HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] });
                    Lb_Sum.Text = "Total " + Master.Functions.Function.NumberFormat(sum_price) + " THB";
                    // The total is cleared here so the next group starts its sum at zero.
                    sum_price = 0;
                }

                Sl_Body.Add(new Label() { Text = item.golfer_name, HorizontalOptions= LayoutOptions.StartAndExpand });
                // Only member golfers show a member ID. Others get an empty label, so each row
                // keeps three columns.
                if(item.golfer_id == "MEM")
                {
                    Sl_Body.Add(new Label() { Text = item.member_id, HorizontalOptions = LayoutOptions.CenterAndExpand });
                }
                else
                {
                    Sl_Body.Add(new Label() { Text = "", HorizontalOptions = LayoutOptions.CenterAndExpand });
                }
                
                Sl_Body.Add(new Label() { Text = Master.Functions.Function.NumberFormat(item.price) +" THB",  HorizontalOptions = LayoutOptions.EndAndExpand });

                // Any row with a remark shows the rent area. If several rows have remarks, the
                // last one placed sets the text.
                if(ChackRent(item.remark))
                {
                    StackLayout_Rent.IsVisible = true;
                    Label_Rent.Text = item.remark;
                }
                
                // A head layout is added for every row, but only the first row of each group fills
                // it with labels.
                Sl_Info.Add(Sl_Head);
                Sl_Info.Add(Sl_Body);
                sum = sum + item.price;
                i++;
            }
        }
    }

    /// <summary>
    /// Returns true only for a non-null, non-empty remark.
    /// </summary>
    public bool ChackRent(string? rent)
    {
        if(rent == "" || rent == null)
        {
            return false;
        }
        return true;
    }



}
