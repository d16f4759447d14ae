/*
 * Lets the golfer choose how many of each rental item to take for the current golf course, shows a
 * running price total, and then writes the choices as a remark onto each stored booking entry
 * before opening the booking info page. The constructor reads the selected tee times and starts
 * SetTypeRentList, which fills numbered rows of controls and counts them in Rent_Round. The total
 * handler and SetRent both walk rows 0 to Rent_Round minus one by the same control names, so they
 * depend on that load having run. Teetime_Round stays 0 here, so only the first tee time's
 * controls are used.
 */
using Master.Api;
using Master.Functions;
using Newtonsoft.Json;

namespace MauiAppOnlineBooking.Views.GCSystem;

public partial class GCRentPage : ContentPage
{
    /// <summary>
    /// One client per page, reused for every call made by WSBookTimeGetRent.
    /// </summary>
    HttpClient _Client = new HttpClient();

    HttpResponseMessage _Response;

    string _URL;

    List<teetime_set> _ListTeetime = new List<teetime_set>();

    List<ws_rent> _TypeRentList = new List<ws_rent>();

    /// <summary>
    /// Holds copies of only the items that found a matching row of controls; SetTypeRentList
    /// returns this list.
    /// </summary>
    List<ws_rent> _TypeRentString = new List<ws_rent>();

    /// <summary>
    /// Rent_Round counts the filled rows and bounds the loops in SetRent and
    /// SelectedIndexChanged_RentCout.
    /// </summary>
    Int16 Rent_Round = 0;
    Int16 Teetime_Round = 0;
    Int16 _Loop_Show = 6;
    double _Summary_Price;

    public GCRentPage()
	{
		InitializeComponent();

        _ListTeetime = Function.GetSelectTeetime();

        SetTypeRentList(Function.GetGolfCourseCodeCurrent());
    }

    async void Tap_PopAsync(System.Object sender, System.EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    void Clicked_Continue(System.Object sender, System.EventArgs e)
    {
        SetRent();
    }

    public async Task<List<ws_rent>> SetTypeRentList(string cbcode)
    {
        // The page shows at once and the rows fill in when the web service answers. A null result
        // leaves every row hidden and says the rentals could not be loaded.
        _TypeRentList = await WSBookTimeGetRent(cbcode);

        if (_TypeRentList != null)
        {
            _TypeRentString.Clear();

            // Reset so rows are numbered from 0 on each load.
            Rent_Round = 0;

            foreach (ws_rent _ListItem in _TypeRentList)
            {
                // Control names follow Name_{tee time}_{row}, so the third row of the first tee
                // time is Label_RentType_0_2.
                Frame Frame_Rent = FindByName("Frame_Rent_" + Teetime_Round.ToString() + "_" + Rent_Round.ToString()) as Frame;

                Label Label_RentType = FindByName("Label_RentType_" + Teetime_Round.ToString() + "_" + Rent_Round.ToString()) as Label;
                Label Label_RentPrice = FindByName("Label_RentPrice_" + Teetime_Round.ToString() + "_" + Rent_Round.ToString()) as Label;
                Label Label_RentPriceValue = FindByName("Label_RentPriceValue_" + Teetime_Round.ToString() + "_" + Rent_Round.ToString()) as Label;

                Picker Picker_RentCount = FindByName("Picker_RentCount_" + Teetime_Round.ToString() + "_" + Rent_Round.ToString()) as Picker;

                // Rent_Round only advances when a row is found, so items after the last row of
                // controls in the page are skipped.
                if (Label_RentType != null && Label_RentPrice != null && Picker_RentCount != null)
                {
                    _TypeRentString.Add(new ws_rent()
                    {
                        name = _ListItem.name,
                        maximum = _ListItem.maximum,
                        price = _ListItem.price,
                    });

                    Frame_Rent.IsVisible = true;

                    Label_RentType.Text = _ListItem.name;
                    Label_RentPrice.Text = _ListItem.price + " THB";
                    Label_RentPriceValue.Text = _ListItem.price.Replace(",", "");

                    // Offers 0 through maximum inclusive, so a maximum of 3 gives four entries and
                    // each index equals its count.
                    for (int i = 0; i <= _ListItem.maximum; i++)
                    {
                        Picker_RentCount.Items.Add(i.ToString());
                    }

                    Picker_RentCount.SelectedIndex = 0;

                    Rent_Round++;
                }
            }
        }
        else
        {
            await DisplayAlert("Message", "Error connect server.", "OK");
        }

        return _TypeRentString;
    }

    void SetRent()
	{
        List<ws_book_time> _ListBookTime = new List<ws_book_time>();

        List<String> _List = new List<String>();

        String _Remark = "";

        // Collects one entry per visible row with a count above zero, such as "Caddy 2".
        for (int Rent = 0; Rent < Rent_Round; Rent++)
        {
            Frame Frame_Rent = FindByName("Frame_Rent_" + Teetime_Round.ToString() + "_" + Rent.ToString()) as Frame;

            Label Label_RentType = FindByName("Label_RentType_" + Teetime_Round.ToString() + "_" + Rent.ToString()) as Label;

            Picker Picker_RentCount = FindByName("Picker_RentCount_" + Teetime_Round.ToString() + "_" + Rent.ToString()) as Picker;

            if (Frame_Rent.IsVisible == true && Picker_RentCount.SelectedIndex != 0)
            {
                _List.Add(Label_RentType.Text + " " + Picker_RentCount.SelectedItem.ToString());
            }
        }

        // With nothing chosen the remark is an empty string.
        _Remark = string.Join(", ", _List);

        // Each stored entry is copied field by field with the new remark, and the copies replace
        // the stored list.
        foreach(ws_book_time _ListItem in Function.GetSelectListBookTime())
        {
            ws_book_time _AddItem = new ws_book_time();

            _AddItem.rt_register_qid = _ListItem.rt_register_qid;
            _AddItem.qid = _ListItem.qid;
            _AddItem.golfer_id = _ListItem.golfer_id;
            _AddItem.golfer_name = _ListItem.golfer_name;
            _AddItem.member_id = _ListItem.member_id;
            _AddItem.verify_id = _ListItem.verify_id;
            _AddItem.bookname = _ListItem.bookname;
            _AddItem.phone = _ListItem.phone;
            _AddItem.email = _ListItem.email;
            _AddItem.price = _ListItem.price;
            _AddItem.ip = _ListItem.ip;
            _AddItem.remark = _Remark;

            _ListBookTime.Add(_AddItem);
        }

        Function.SetSelectListBookTime(_ListBookTime);

        // Not awaited, so SetRent returns while the push is still running.
        Navigation.PushAsync(new GCBookingInfo());
    }

    public async Task<List<ws_rent>> WSBookTimeGetRent(string cbcode)
    {
        try
        {
            _URL = string.Format("{0}WSBookTimeGetRent?cbcode={1}",
                Function.GetApi(),
                cbcode);

            _Response = await _Client.GetAsync(_URL);

            // The raw body goes through Function.ClearJsonString before Json.NET turns it into a
            // list.
            return JsonConvert.DeserializeObject<List<ws_rent>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
        }
        catch
        {
            return null;
        }
    }

    void SelectedIndexChanged_RentCout(System.Object sender, System.EventArgs e)
    {
        // Rebuilt from zero on every picker change as the sum of price times count over visible
        // rows, e.g. 1200 × 2 + 300 × 1 = 2700.
        _Summary_Price = 0;

        for (int Rent = 0; Rent < Rent_Round; Rent++)
        {
            Frame Frame_Rent = FindByName("Frame_Rent_" + Teetime_Round.ToString() + "_" + Rent.ToString()) as Frame;

            Label Label_RentPriceValue = FindByName("Label_RentPriceValue_" + Teetime_Round.ToString() + "_" + Rent.ToString()) as Label;

            Picker Picker_RentCount = FindByName("Picker_RentCount_" + Teetime_Round.ToString() + "_" + Rent.ToString()) as Picker;

            if (Frame_Rent.IsVisible == true)
            {
                _Summary_Price += Convert.ToDouble(Label_RentPriceValue.Text)
                    * Convert.ToDouble(Picker_RentCount.SelectedItem.ToString());
            }
        }

        // Shown through Function.NumberFormat rather than as the raw double.
        Label_Summary.Text = Function.NumberFormat(_Summary_Price.ToString());
    }
}
