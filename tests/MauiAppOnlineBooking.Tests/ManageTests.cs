/*
 * Drives a signed-up user through the History, detail, cancel and move pages while reading and
 * changing the booking server's state (s.State) directly. Book signs up, posts one booking row
 * straight to WSBookTime over HTTP and can mark it paid. OpenDetail and PickNewTeetime are shared
 * navigation steps: OpenDetail starts from the Home tab, and PickNewTeetime starts from the detail
 * page it reaches. Refusals are produced by moving the server clock, dropping a service or
 * flagging the stored item.
 */
using System.Globalization;
using System.Text;
using BookingServer;
using Master.Api;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Xunit;

namespace MauiAppOnlineBooking.Tests;

// The history and a booking's detail, cancel, move; then the refusals and history branches they rest on.
public class ManageTests
{
    /// <summary>
    /// The one user each test signs up; the registration and the booking row are both looked up by
    /// it.
    /// </summary>
    const string Email = "golfer@golf.example";
    /// <summary>
    /// The invariant culture keeps the "/" in "dd/MM/yyyy" and the qid digits the same on every
    /// machine, since "/" in a custom format takes the culture's date separator.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>The booked tee time: course A at 06:46, three days ahead; a Visitor plays it.</summary>
    static readonly DateTime Tee = DateTime.Today.AddDays(3).AddHours(6).AddMinutes(46);
    /// <summary>
    /// The date shape the app shows and the date picker is set with: two-digit day, then month,
    /// then four-digit year.
    /// </summary>
    static string Day(DateTime d) => d.ToString("dd/MM/yyyy", Inv);

    /// <summary>
    /// A new user on the Home tab who holds one booking of Tee, made as GCBookingInfo makes it (WSBookTime,
    /// the ws_book_time rows as Newtonsoft writes them), paid when told. Returns the voucher.
    /// </summary>
    static string Book(AppSession s, bool paid = true)
    {
        s.SignUp(Email);
        // The qid is "TALNEA" followed by the tee time as yyyyMMddHHmm, so it ends in "0646". The
        // registration's Qid ties the booking to the user, and every field but the golfer type,
        // name and price is blank.
        var rows = new List<ws_book_time> { new() { rt_register_qid = s.Registration(Email).Qid, qid = "TALNEA" + Tee.ToString("yyyyMMddHHmm", Inv),
            golfer_id = "VIS", golfer_name = "Visitor", member_id = "", verify_id = "", bookname = "", phone = "", email = "", price = 2800, ip = "", remark = "" } };
        // BOOKING_API_URL must be set. The leading "/" in the path replaces any path the base URL
        // has.
        var url = new Uri(new Uri(Environment.GetEnvironmentVariable("BOOKING_API_URL")), "/course/TALNERA/api/WSBookTime");
        using var http = new HttpClient();
        // EnsureSuccessStatusCode throws on a non-2xx answer, so the test fails here rather than
        // on a missing booking.
        http.PostAsync(url, new StringContent(JsonConvert.SerializeObject(rows), Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
        // Single throws unless the server now holds exactly one booking, which also checks that
        // the post created it.
        var voucher = s.State.Bookings.Single().Voucher;
        // MarkPaid returns false if it finds no booking with this voucher.
        if (paid) Assert.True(s.State.MarkPaid(voucher));
        return voucher;
    }

    /// <summary>From the Home tab: the History tab (it loads after a second), then the booking.</summary>
    static void OpenDetail(AppSession s, string voucher)
    {
        s.Phone.Tap("History");
        // The History tab fills its list about a second after opening, so the wait must come
        // before the tap.
        s.Phone.Wait(1.5);
        s.Phone.Tap(voucher);
        Assert.Equal("GCDetailItemcodePage", s.PageName);
    }

    /// <summary>From the detail: Move, a day two days after Tee, its 07:02 on course A, Continue.</summary>
    static string PickNewTeetime(AppSession s)
    {
        s.Phone.Tap("Move");
        Assert.Equal("GCMoveTeetimePage", s.PageName);
        var picker = s.Phone.Find<DatePicker>("DatePicker_teetime");
        // The picker runs from today to Tee's date plus Seed.MoveDays.
        Assert.Equal((DateTime.Today, Tee.Date.AddDays(Seed.MoveDays)), (picker.MinimumDate, picker.MaximumDate));
        // Picking a date asks WSDayType for the day's slots; Responsive checks that the phone
        // keeps answering while it waits.
        s.Responsive("WSDayType", () => s.Phone.Date("DatePicker_teetime", Day(Tee.AddDays(2))));
        s.Phone.Tap("07:02");
        s.Phone.Tap("Continue");
        Assert.Equal("GCMoveConfirmPage", s.PageName);
        // The qid the move should give the item: the new day as yyyyMMdd followed by "0702".
        return "TALNEA" + Tee.AddDays(2).ToString("yyyyMMdd", Inv) + "0702";
    }

    [Fact]
    public void History_lists_my_booking_and_opens_its_detail()
    {
        using var s = new AppSession();
        var voucher = Book(s);
        // The amount is written with thousands separators and two decimals, so an amount of 2800
        // shows as "2,800.00 THB".
        var price = s.State.Bookings.Single().Amount.ToString("#,##0.00", Inv) + " THB"; // by the day type of Tee
        s.Responsive("WSBookTimeGetRegister", () => { s.Phone.Tap("History"); s.Phone.Wait(1.5); });
        // The first text on the page is left out of the comparison.
        Assert.Equal([voucher, "Paid", $"{Day(Tee)} 06:46(A)", "1 Golfers", price], s.Phone.Texts().Skip(1));
        s.Responsive("WSBookTimeGetRegister", () => { s.Phone.Refresh(); s.Phone.Wait(1.5); });
        // A refresh must show the same single row again and must not add a second one.
        Assert.Equal([voucher, "Paid", $"{Day(Tee)} 06:46(A)", "1 Golfers", price], s.Phone.Texts().Skip(1));

        s.Phone.Tap(voucher);
        Assert.Equal("GCDetailItemcodePage", s.PageName);
        var texts = s.Phone.Texts();
        Assert.Equal("Paid", s.Phone.Find<Label>("Label_Status").Text);
        Assert.Equal(Day(Tee), s.Phone.Find<Label>("Label_Date").Text);
        Assert.Contains("06:46(A)", texts);
        // The three texts after "1 Golfers" are the golfer type, the price per golfer and the
        // total.
        Assert.Equal(["Visitor", price, "Total " + price], texts.SkipWhile(t => t != "1 Golfers").Skip(1).Take(3));
        Assert.Contains($"from {Day(DateTime.Today)} to {Day(Tee.AddDays(Seed.MoveDays))}", s.Phone.Screen());
        Assert.True(s.Phone.Find<Button>("Button_Move").IsEnabled);
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Cancel_from_the_detail_cancels_the_tee_time()
    {
        using var s = new AppSession();
        OpenDetail(s, Book(s));
        s.Phone.Tap("Cancel");
        s.Answer("Do you want to cancel your booking?", "Yes");
        s.Answer("Your tee time has been cancelled", "OK");

        // The cancel must reach the server's stored item, not only the page.
        Assert.True(s.State.Bookings.Single().Items.Single().Cancelled);
        // A cancelled booking hides Move and drops its conditions text.
        Assert.False(s.Phone.Find<Button>("Button_Move").IsVisible);
        Assert.DoesNotContain("Condition", s.Phone.Texts());
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Move_from_the_detail_moves_the_tee_time()
    {
        using var s = new AppSession();
        var voucher = Book(s);
        OpenDetail(s, voucher);
        var moved = PickNewTeetime(s);
        Assert.Equal((voucher, $"{Day(Tee)} 06:46(A)", $"{Day(Tee.AddDays(2))} 07:02(A)"),
            (s.Phone.Find<Label>("Label_Number").Text, s.Phone.Find<Label>("Label_Old_Teetime").Text, s.Phone.Find<Label>("Label_New_Teetime").Text));
        s.Phone.Tap("Move");
        s.Responsive("WSMoveTeetime", () => { s.Answer("Are you sure?", "Yes"); s.Phone.Wait(1.5); });
        s.Answer("Teetime move success", "OK");

        Assert.Equal("GCHomePage", s.PageName);
        var item = s.State.Bookings.Single().Items.Single();
        Assert.Equal((moved, true, false), (item.Qid, item.Moved, item.Cancelled));
        Assert.Empty(s.Phone.Errors);
    }

    [Fact]
    public void Move_page_heads_the_promotion_prices_when_the_regular_prices_fail()
    {
        using var s = new AppSession();
        OpenDetail(s, Book(s));
        s.Drop("WSInfoPriceRegular");
        s.Phone.Tap("Move");
        // Any 14 days in a row hold a weekend day, so First always finds one.
        var weekend = Enumerable.Range(1, 14).Select(d => DateTime.Today.AddDays(d)).First(d => BookingServer.BookingState.DayType(d) == "we");
        s.Responsive("WSInfoPricePromotion", () => s.Phone.Date("DatePicker_teetime", Day(weekend)));
        var prices = s.Phone.Find<Grid>("Grid_Price_0");
        // Do reads the labels on the phone's thread. They come from the grids in row 0, column 1
        // of the first price grid, which is where the column heading sits.
        var head = s.Phone.Do(() => prices.Children.OfType<Grid>().Where(g => Grid.GetRow(g) == 0 && Grid.GetColumn(g) == 1).SelectMany(g => g.Children.OfType<Label>()).Select(l => l.Text).ToList());
        // With the regular prices dropped, the promotion heading and its time range head the
        // column.
        Assert.Equal(["Promotion ", "06:30-11:02"], head);
        Assert.Empty(s.Phone.Errors);
    }

    // ---- the refusals and history branches the jobs rest on ----

    [Fact]
    public void Cancel_within_24_hours_is_refused_with_the_server_reason()
    {
        using var s = new AppSession();
        var voucher = Book(s);
        // Twelve hours before the tee time is inside the 24-hour limit, so the page already hides
        // Move.
        s.State.Clock = () => Tee.AddHours(-12);
        OpenDetail(s, voucher);
        Assert.False(s.Phone.Find<Button>("Button_Move").IsVisible);
        s.Phone.Tap("Cancel");
        s.Answer("Do you want to cancel your booking?", "Yes");
        s.Answer("It cannot be cancelled less than 24 hours before the tee time", "OK");

        Assert.Equal("GCDetailItemcodePage", s.PageName);
        Assert.False(s.State.Bookings.Single().Items.Single().Cancelled);
    }

    [Fact]
    public void Move_refused_by_the_server_keeps_the_old_tee_time()
    {
        using var s = new AppSession();
        OpenDetail(s, Book(s));
        PickNewTeetime(s);
        // The clock changes only after the confirm page opened, so the refusal comes from the
        // server call and not from the page.
        s.State.Clock = () => Tee.AddHours(-12); // the user waited on the confirm page
        s.Phone.Tap("Move");
        s.Answer("Are you sure?", "Yes");
        s.Phone.Wait(1.5);
        s.Answer("It cannot be moved less than 24 hours before the tee time", "OK");

        Assert.Equal("GCMoveConfirmPage", s.PageName);
        // A refused move must leave no popup open.
        Assert.Empty(CommunityToolkit.Maui.Views.Popup.Opened);
        var item = s.State.Bookings.Single().Items.Single();
        // The item keeps its first qid and is not flagged as moved.
        Assert.Equal(("TALNEA" + Tee.ToString("yyyyMMddHHmm", Inv), false), (item.Qid, item.Moved));
    }

    [Fact]
    public void No_booking_shows_the_empty_history()
    {
        using var s = new AppSession();
        // SignUp without Book leaves the user with no bookings at all.
        s.SignUp(Email);
        s.Phone.Tap("History");
        s.Phone.Wait(1.5);
        Assert.Contains("You don't have a booking history yet.", s.Phone.Texts());
    }

    [Fact]
    public void Unpaid_booking_waits_for_payment_and_still_opens()
    {
        using var s = new AppSession();
        var voucher = Book(s, paid: false);
        s.Phone.Tap("History");
        s.Phone.Wait(1.5);
        Assert.Contains("Waiting for payment", s.Phone.Texts());
        s.Phone.Tap(voucher);
        Assert.Equal("GCDetailItemcodePage", s.PageName);
        // An unpaid booking shows "-" in place of a pay date.
        Assert.Equal(("Waiting for payment", "-"), (s.Phone.Find<Label>("Label_Status").Text, s.Phone.Find<Label>("Label_PayDate").Text));
    }

    [Fact]
    public void Cancelled_booking_is_listed_but_does_not_open()
    {
        using var s = new AppSession();
        var voucher = Book(s);
        // The item is flagged cancelled on the server, not through the app.
        s.State.Bookings.Single().Items.Single().Cancelled = true;
        s.Phone.Tap("History");
        s.Phone.Wait(1.5);
        Assert.Contains("Cancelled", s.Phone.Texts());
        s.Phone.Tap(voucher);
        // Tapping the cancelled row leaves the user on the History page.
        Assert.Equal("GCHistory", s.PageName);
    }
}
