using Master.Api;
using Master.Functions;
using Newtonsoft.Json;

namespace MauiAppOnlineBooking.Views.GCSystem;

/// <summary>
/// Fills the tee-time lists of GCBookingPage and GCMoveTeetimePage, whose XAML names the same
/// Button_Course_k, Grid_LoadTeetime_k and loading controls. Each page builds its own URL.
/// </summary>
public static class GCTeetimeList
{
    private static readonly HttpClient _Client = new HttpClient();

    public static async Task Load(ContentPage page, string url, EventHandler<TappedEventArgs> tapped)
    {
        // Course k (in arrival order) gets Button_Course_k and Grid_LoadTeetime_k.
        List<string> _ListCourse = new List<string>();
        try
        {
            HttpResponseMessage _Response = _Client.GetAsync(url).Result;
            List<ws_teetime_get> _ListTeetime = JsonConvert.DeserializeObject<List<ws_teetime_get>>(Function.ClearJsonString(await _Response.Content.ReadAsStringAsync()));
            foreach (ws_teetime_get item in _ListTeetime)
            {
                if (!_ListCourse.Contains(item.course))
                {
                    _ListCourse.Add(item.course);
                    Button Button_Course = page.FindByName("Button_Course_" + (_ListCourse.Count - 1)) as Button;
                    Button_Course.Text = item.course;
                    Button_Course.IsVisible = true;
                }
                Grid Grid_LoadTeetime = page.FindByName("Grid_LoadTeetime_" + _ListCourse.IndexOf(item.course)) as Grid;
                // Three frames a row; rows are added once the XAML's three are used up.
                int n = Grid_LoadTeetime.Count;
                if (n / 3 >= Grid_LoadTeetime.RowDefinitions.Count) Grid_LoadTeetime.RowDefinitions.Add(new RowDefinition());

                // "A" is free, "B" is partly booked and still selectable, any other status is shown
                // disabled. The ClassId is "qid_time_course" as SetSelectTeetime splits it.
                Frame frame = new Frame
                {
                    ClassId = $"{item.qid}_{item.teeoff}_{item.course}",
                    StyleId = item.book_status,
                    Style = (Style)Application.Current.Resources[item.book_status == "A" ? "Style_Booking_Default" : item.book_status == "B" ? "Style_Booking_Book" : "Style_Booking_Disable"],
                    Padding = 5,
                    Margin = 5,
                    Content = new Label { Text = item.teeoff, HorizontalOptions = LayoutOptions.Center }
                };
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                frame.GestureRecognizers.Add(tap);
                Grid_LoadTeetime.Add(frame, n % 3, n / 3);
            }
        }
        catch
        {
        }
        // As ShowLoadingTeetime set them: the loader goes, and "No teetime" shows when nothing came.
        (page.FindByName("ActivityIndicator_LoadingTeetime") as ActivityIndicator).IsVisible = false;
        (page.FindByName("Label_DataNotFound") as Label).IsVisible = _ListCourse.Count == 0;
        (page.FindByName("StackLayout_Status_Loading") as StackLayout).IsVisible = _ListCourse.Count == 0;
    }
}
