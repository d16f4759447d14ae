/*
 * Shows a review page for the selected tee-time bookings, lets the user pick credit card or QR
 * payment, and submits the booking. The constructor clears the stored payment type, then reads the
 * shared selection twice: once to build the copy that will be posted, and once to render grouped
 * summaries. Clicked_Booking fetches the payment URL, checks the user's choices and the
 * connection, and opens a loading popup. SendBookingTeetime then posts the copied list and, on
 * success, stores the voucher and opens GCPayment. The popup opened in Clicked_Booking is closed
 * inside SendBookingTeetime on each of its exit paths.
 */
using Master.Api;
using MauiAppOnlineBooking.Interfaces;
using MauiAppOnlineBooking.Views.Addition;
using Master.Functions;
using System.Text;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using System.Net.Http;
using Microsoft.Maui.Platform;
using MauiAppOnlineBooking.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCBookingInfo : ContentPage
{
    private IPopupService popupService;
    /// <summary>
    /// Clicked_Booking replaces this instance before showing it, so SendBookingTeetime closes the
    /// same popup that was shown.
    /// </summary>
    private LoadingPopup loading = new LoadingPopup();
    /// <summary>
    /// One client serves both the GET and the POST, and each request overwrites _URL and _Response.
    /// </summary>
    private readonly HttpClient _Client = new HttpClient();
    private HttpResponseMessage _Response = new HttpResponseMessage();
    /// <summary>
    /// Filled by SetBooking with trimmed copies, and this list, not the shared selection, is what
    /// gets posted.
    /// </summary>
    private List<ws_book_time> _List_ws_book_time = new List<ws_book_time>();
    private Function _Functions = new Function();
    private string _URL = "";
    private string res_connect = "";
    public GCBookingInfo()
    {
        InitializeComponent();
        popupService = new PopupService();
        // Clearing the type here means the user must choose a method on this page each time,
        // because Clicked_Booking rejects an empty type.
        Function.SetPaymentType("");
        SetBooking(Function.GetSelectListBookTime());
        SetBookingInfoList(Function.GetSelectListBookTime());
    }

    private async void Tap_PopAsync(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    private void Tapped_TermsofUse(object sender, TappedEventArgs e)
    {
        Navigation.PushAsync(new GCTermsOfUser());
    }

    private async void Clicked_Booking(object sender, EventArgs e)
    {
        // Awaits the lookup before any validation, so the payment URL is fetched on every tap,
        // even when the user is then told to pick a method or accept the terms.
        Function.SetMSUrlPayment(await MSUrlPaymentGet(Function.GetGolfCourseCodeCurrent(), Function.GetProduction()));

        // Checks run in order: payment method, then terms, then payment URL, and only the first
        // failing one is reported.
        if (string.IsNullOrEmpty(Function.GetPaymentType()))
        {
            await DisplayAlert("Message", "Choose a payment method", "OK");
        }
        else if (!CheckBox_TermsofUse.IsChecked)
        {
            CheckBox_TermsofUse.Focus();
            await DisplayAlert("Message", "Please read and agree to the Terms of Use first", "OK");
        }
        else if (string.IsNullOrEmpty(Function.GetMSUrlPayment()))
        {
            await DisplayAlert("Message", "There is a payment problem, please try again.", "OK");
        }
        else
        {
            loading = new LoadingPopup();
            popupService.ShowPopup(loading);
            await Task.Delay(1000);
            // The popup is shown before the one-second wait and the connection check, and only the
            // result "1" counts as connected.
            res_connect = await _Functions.CheckConnectFix();
            if (res_connect == "1")
            {
                // Not awaited, so this handler returns at once and closing the popup is left to
                // SendBookingTeetime.
                SendBookingTeetime(_List_ws_book_time);
            }
            else
            {
                await DisplayAlert("Message", "Error connect server.", "OK");
                popupService.ClosePopup(loading);
            }
        }
    }
    /// <summary>
    /// Acts only when the tapped frame still has the default style class, so tapping an already
    /// selected method does nothing, and selecting one resets the other frame.
    /// </summary>
    private void Tapped_Frame_CreditCard(object sender, TappedEventArgs e)
    {
        Frame frame = (Frame)sender;

        if (frame.Style.Class == "Style_Booking_Default")
        {
            Function.SetPaymentType("cr");
            Frame_ThaiQr.Style = (Style)Application.Current.Resources["Style_Booking_Default"];
            frame.Style = (Style)Application.Current.Resources["Style_Booking_Select"];
        }
    }

    private void Tapped_Frame_ThaiQr(object sender, TappedEventArgs e)
    {
        Frame frame = (Frame)sender;
        if (frame.Style.Class == "Style_Booking_Default")
        {
            Function.SetPaymentType("qr");
            Frame_CreditCard.Style = (Style)Application.Current.Resources["Style_Booking_Default"];
            frame.Style = (Style)Application.Current.Resources["Style_Booking_Select"];
        }
    }

    /// <summary>
    /// Groups rows into consecutive runs of the same qid, and the n-th run fills the named elements
    /// Frame_BookingTeetime_n, StackLayout_BookingTeetime_n and Label_Sum_n. For example, qids
    /// A,A,B give a header plus two details in frame 0, then i resets, n becomes 1 and y becomes 2,
    /// giving "2 Teetimes".
    /// </summary>
    public void SetBookingInfoList(List<ws_book_time> list_ws_book_time)
    {
        short i = 0;
        short n = 0;
        short y = 1;
        short g_t = 0;
        string qid = "";
        // s is the grand total of all rows, while gs holds one group's total and is reset after it
        // is shown.
        double s = 0, gs = 0;
        if (list_ws_book_time != null)
        {
            foreach (var rt in list_ws_book_time)
            {
                StackLayout stackLayout = new StackLayout();
                StackLayout stackLayoutDetail = new StackLayout();
                stackLayout.Orientation = StackOrientation.Horizontal;
                stackLayout.Margin = new Thickness(0, 0, 0, 10);
                stackLayoutDetail.Orientation = StackOrientation.Horizontal;
                stackLayoutDetail.Margin = new Thickness(0, -4, 0, -4);

                // Compares against the previous row's qid, so a qid that reappears after another
                // one starts a new group.
                if (qid != rt.qid && qid != "")
                {
                    i = 0;
                    n++;
                    y++;
                }

                Frame frame = FindByName("Frame_BookingTeetime_" + n) as Frame;
                StackLayout stackLayout_BookingTeetime = FindByName("StackLayout_BookingTeetime_" + n) as StackLayout;
                Label label = FindByName("Label_Sum_" + n) as Label;
                frame.IsVisible = true;
                // Overwritten on every row, so it ends up showing the date of the last row.
                Label_Date.Text = Function.QidTeetimeToDate(rt.qid);
                if (i == 0)
                {
                    g_t = 0;
                    // Counts golfers and sums prices over the whole list, not just the current
                    // run, for the group's header and sum label.
                    foreach (var rt_qid in list_ws_book_time)
                    {
                        if (rt.qid == rt_qid.qid)
                        {
                            g_t++;
                            gs += (double)rt_qid.price;
                        }
                    }
                    qid = rt.qid;
                    stackLayout.Add(new Label() { Text = Function.QidTeetimeToTime(rt.qid) + "(" + Function.QidTeetimeToCourse(rt.qid) + ")", Style = (Style)Application.Current.Resources["Style_Label_Head"] });
                    stackLayout.Add(new Label() { Text = g_t.ToString() + " Golfers", HorizontalOptions = LayoutOptions.EndAndExpand, Style = (Style)Application.Current.Resources["Style_Label_Head"] });
                    label.Text = Function.NumberFormat(gs);
                    gs = 0;
                }
                // Shows the text before the first " (", so golfer_name must contain that marker
                // here. The list passed in is the original selection, not the stripped copy built
                // by SetBooking.
                stackLayoutDetail.Add(new Label() { Text = rt.golfer_name.Substring(0, rt.golfer_name.IndexOf(" (")), HorizontalOptions = LayoutOptions.StartAndExpand });

                if (rt.golfer_id == "MEM")
                {
                    stackLayoutDetail.Add(new Label() { Text = rt.member_id, HorizontalOptions = LayoutOptions.CenterAndExpand });
                }
                else
                {
                    // An empty label keeps three columns so that prices line up for non-members.
                    stackLayoutDetail.Add(new Label() { Text = "", HorizontalOptions = LayoutOptions.CenterAndExpand });
                }

                stackLayoutDetail.Add(new Label() { Text = Function.NumberFormat((double)rt.price) + " THB", HorizontalOptions = LayoutOptions.EndAndExpand });
                stackLayout_BookingTeetime.Add(stackLayout);
                stackLayout_BookingTeetime.Add(stackLayoutDetail);
                // The rental row appears when any remark is non-empty, and the last such remark is
                // the one shown.
                if (ChackRent(rt.remark))
                {
                    StackLayout_Rent.IsVisible = true;
                    Label_Rent.Text = rt.remark;
                }
                s += (double)rt.price;
                i++;
            }
            Label_Teetime.Text = y > 1 ? y + " Teetimes" : y + " Teetime";
            Label_Summary.Text = Function.NumberFormat(s);
        }
    }

    /// <summary>
    /// Only the exact empty string counts as no rental.
    /// </summary>
    public bool ChackRent(string rent)
    {
        if (rent == "")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Success needs both an empty error and a non-empty success field, and the voucher is stored
    /// before GCPayment opens. A non-success status or a null body closes the popup without a
    /// message.
    /// </summary>
    public async void SendBookingTeetime(List<ws_book_time> list_book_teetime)
    {
        try
        {
            _URL = String.Format("{0}WSBookTime", Function.GetApi());
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(list_book_teetime), Encoding.UTF8, "application/json");
            _Response = await _Client.PostAsync(_URL, content);
            if (_Response.IsSuccessStatusCode)
            {
                ws_book_time_rt json = Newtonsoft.Json.JsonConvert.DeserializeObject<ws_book_time_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
                if (json != null)
                {
                    if (string.IsNullOrEmpty(json.error) && !string.IsNullOrEmpty(json.success))
                    {
                        Function.SetVoucher(json.voucher);
                        await Navigation.PushAsync(new GCPayment());
                        popupService.ClosePopup(loading);
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Message", json.error, "OK");
                    }
                }
            }
            popupService.ClosePopup(loading);
        }
        catch
        {
            await DisplayAlert("Message", "Error connect server.", "OK");
            popupService.ClosePopup(loading);
        }
    }

    /// <summary>
    /// Returns the response's success field as the payment URL and returns "" on a null body or any
    /// exception, which Clicked_Booking treats as a payment problem. The status code is not
    /// checked.
    /// </summary>
    public async Task<string> MSUrlPaymentGet(string cbcode, string type)
    {
        try
        {
            _URL = String.Format("{0}MSUrlPaymentGet?cbcode={1}&type={2}", Function.GetApi(), cbcode, type);
            _Response = await _Client.GetAsync(_URL);
            ms_rt json = Newtonsoft.Json.JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            if (json != null)
            {
                return json.success;
            }
            return "";
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Copies each field and trims golfer_name to the text before its first "(", so "Guest 1
    /// (Visitor)" becomes "Guest 1". Rows are appended, so repeated calls would duplicate them.
    /// </summary>
    private void SetBooking(List<ws_book_time> list_ws_book_time)
    {
        foreach (var data in list_ws_book_time)
        {
            ws_book_time ws_book_time = new ws_book_time();
            ws_book_time.rt_register_qid = data.rt_register_qid;
            ws_book_time.qid = data.qid;
            ws_book_time.golfer_id = data.golfer_id;
            ws_book_time.golfer_name = data.golfer_name.Split("(")[0].Trim();
            ws_book_time.member_id = data.member_id;
            ws_book_time.verify_id = data.verify_id;
            ws_book_time.bookname = data.bookname;
            ws_book_time.phone = data.phone;
            ws_book_time.email = data.email;
            ws_book_time.price = data.price;
            ws_book_time.ip = data.ip;
            ws_book_time.remark = data.remark;
            _List_ws_book_time.Add(ws_book_time);
        }

    }
}
