/*
 * Confirms moving a booking to a new tee time and sends the move to a web service. The constructor
 * fills the labels from values that Function holds: the voucher, the current tee time qid and the
 * selected tee times. Button_OK asks the user to confirm, then Move shows a loading popup, waits
 * one second and calls WSMoveTeetime once for each selected tee time. Each call posts JSON and
 * reads back an ms_rt whose error field decides the outcome. Success, a server error and an
 * exception each close the shared loading popup.
 */
using Master.Api;
using Master.Functions;
using MauiAppOnlineBooking.Interfaces;
using MauiAppOnlineBooking.ViewModels;
using MauiAppOnlineBooking.Views.Addition;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCMoveConfirmPage : ContentPage
{
    IPopupService popupService;
    /// <summary>
    /// Move replaces this before showing it, so ClosePopup always targets the instance that is on
    /// screen.
    /// </summary>
    LoadingPopup loading = new LoadingPopup();
    /// <summary>
    /// One client per page instance serves every request.
    /// </summary>
    readonly HttpClient _Client = new HttpClient();
    HttpResponseMessage _Response = new HttpResponseMessage();
    private String _URL = "";

    public GCMoveConfirmPage()
    {
        InitializeComponent();
        popupService = new PopupService();

        Label_Number.Text = Function.GetVoucher();
        // The same qid is converted three times to build "date time(course)".
        Label_Old_Teetime.Text = Function.QidTeetimeToDate(Function.GetQidTeetime()) + " " + Function.QidTeetimeToTime(Function.GetQidTeetime()) + "(" + Function.QidTeetimeToCourse(Function.GetQidTeetime()) + ")";
        // With several selected tee times only the last one stays shown; with none the label keeps
        // its XAML text.
        foreach (teetime_set key in Function.GetSelectTeetime())
        {
            Label_New_Teetime.Text = Function.QidTeetimeToDate(key.qid) + " " + Function.QidTeetimeToTime(key.qid) + "(" + Function.QidTeetimeToCourse(key.qid) + ")";
        }
    }

    private async void Tap_PopAsync(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
    async void Button_OK(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Message", "Are you sure?", "Yes", "No");
        if (answer)
        {
            // Move is async void and is not awaited, so Button_OK returns before the request
            // finishes.
            Move();
        }
    }
    
    private async void Move()
    {
        loading = new LoadingPopup();
        popupService.ShowPopup(loading);
        await Task.Delay(1000);

        foreach (var key in Function.GetSelectTeetime())
        {
            // These calls are not awaited, so several moves run concurrently and share _URL and
            // _Response.
            WSMoveTeetime(Function.GetGolfCourseCodeCurrent(), Function.GetMSIndividualQid(),Function.GetVoucher(), Function.GetQidTeetime(), key.qid);
        }




    }



    private async void WSMoveTeetime(string cbcode,string individual_qid,string booking_number,string itemcode_old,string itemcode_new)
    {
        try
        {
            _URL = string.Format("{0}WSMoveTeetime", Function.GetApi());
            var data = new ws_move_teetime
            {
                cbcode = cbcode,
                individual_qid = individual_qid,
                booking_number = booking_number,
                itemcode_old = itemcode_old,
                itemcode_new = itemcode_new

            };
            var content = new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
            _Response = await _Client.PostAsync(_URL, content);
            // If the response does not deserialize, reading ms_rt.error throws and the catch
            // reports a connection error.
            ms_rt ms_rt = JsonConvert.DeserializeObject<ms_rt>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            if (String.IsNullOrEmpty(ms_rt.error))
            {
                await DisplayAlert("Message", "Teetime move success", "OK");
                popupService.ClosePopup(loading);
                if (Function.IsNotNull(Application.Current))
                {
                    // Replacing MainPage discards the current navigation stack.
                    Application.Current.MainPage = new ShellPage();
                }
            }
            else
            {
                await DisplayAlert("Message", ms_rt.error, "OK");
                popupService.ClosePopup(loading);
            }
        }
        catch
        {
            await DisplayAlert("Message","Error connect server.","OK");
            popupService.ClosePopup(loading);
        }

    }

  
}
