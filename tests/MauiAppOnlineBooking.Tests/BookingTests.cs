/*
 * Tests booking end to end, through the booking page, golfer choice, rentals, summary and payment,
 * then the refusals at each of those steps. The helpers chain: ToBookingPage signs up and sets the
 * date to Day, ToGolfers picks one tee time and moves on, and BookOneVisitor finishes a
 * one-visitor booking with a payment type. Results are read on screen through Text, PriceRows and
 * Shown, and on the server through State.Bookings and each booking's items. Day is computed once,
 * when the class is first used, and feeds both Date and Qid, so every test books the same day.
 */
using System.Globalization;
using BookingServer;
using Microsoft.Maui.Controls;
using Xunit;

namespace MauiAppOnlineBooking.Tests;

// Book and pay (GCBookingPage, GCGolferSelectPage, GCRentPage, GCBookingInfo, GCPayment), then the faults it rests on.
public class BookingTests
{
    const string Email = "golfer@golf.example";

    // The first weekday from tomorrow that is no holiday: weekday prices (Talnera: Visitor 2,800, Member 900).
    static readonly DateTime Day = Enumerable.Range(1, 14).Select(n => DateTime.Today.AddDays(n)).First(d => BookingState.DayType(d) == "wd");
    /// <summary>
    /// InvariantCulture keeps the slashes; under some cultures "/" in a format is replaced by that
    /// culture's date separator.
    /// </summary>
    static readonly string Date = Day.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

    /// <summary>
    /// Worked example: Qid("C", "07:02") with Day on 14 Dec 2026 gives "C202612140702".
    /// </summary>
    static string Qid(string course, string time) => course + Day.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + time.Replace(":", "");

    /// <summary>A new user from Home's Booking button to the booking page on Day.</summary>
    static void ToBookingPage(AppSession s, string course = "Talnera Hills Golf Resort")
    {
        s.SignUp(Email, course);
        s.Phone.Tap("Booking");
        // The date picker is set from the same dd/MM/yyyy text the tests later find in labels.
        s.Phone.Date("DatePicker_teetime", Date);
    }

    /// <summary>On to the golfer page of one tee time.</summary>
    static void ToGolfers(AppSession s, string course = "Talnera Hills Golf Resort", string time = "07:02")
    {
        ToBookingPage(s, course);
        s.Phone.Tap(time);
        s.Phone.Tap("Continue");
        Assert.Equal("GCGolferSelectPage", s.PageName);
    }

    /// <summary>From the golfer page: one visitor, no rentals, the payment type, the terms ticked, Booking.</summary>
    static void BookOneVisitor(AppSession s, string payment)
    {
        s.Phone.Pick("Picker_TypeGolfer_0_0", "Visitor");
        s.Phone.Tap("Continue");
        // The second Continue leaves the rent page with nothing rented.
        s.Phone.Tap("Continue");
        s.Phone.Tap(payment);
        s.Phone.Check("CheckBox_TermsofUse");
        // CheckConnect is held so the Booking tap is checked for a responsive UI; any alert it
        // raises is left for the caller.
        s.Responsive("CheckConnect", () => s.Phone.Tap("Booking"));
    }

    /// <summary>The alert's message, after pressing its first button.</summary>
    static string Answer(AppSession s)
    {
        // The alert is read before it is answered so its message can still be returned.
        var alert = s.Phone.CurrentAlert;
        Assert.NotNull(alert);
        s.Phone.Answer(alert.Buttons[0]);
        return alert.Message;
    }

    static string Text(AppSession s, string label) => s.Phone.Do(() => s.Phone.Find<Label>(label).Text);

    /// <summary>The texts of each row grid (a block's head, a price) in a price grid of the booking page.</summary>
    static string[] PriceRows(AppSession s, string grid) =>
        s.Phone.Do(() => s.Phone.Find<Grid>(grid).Children.OfType<Grid>().Select(g => string.Concat(g.Children.OfType<Label>().Select(l => l.Text))).ToArray());

    static bool Shown(AppSession s, string name) => s.Phone.Do(() => s.Phone.Find<VisualElement>(name).IsVisible);

    static void Until(AppSession s, Func<bool> done, int seconds)
    {
        // Checks done first, so a condition that is already true returns at once. Otherwise it
        // waits a second at a time, and on timeout the failure carries a dump of the screen.
        for (var end = DateTime.Now.AddSeconds(seconds); !done(); s.Phone.Wait(1))
            Assert.True(DateTime.Now < end, "Still waiting after " + seconds + " s:\n" + s.Phone.Screen());
    }

    [Fact]
    public void Book_a_visitor_a_member_and_a_cart_pay_and_see_the_receipt()
    {
        using var s = new AppSession();
        ToGolfers(s);
        // The label shows the course letter A and the course's golfer range, 1-4.
        Assert.Equal($"{Date} 07:02(A)  Golfers 1-4", Text(s, "Label_Teetime_0"));
        // The picker lists weekday prices: Member 900.00 and Visitor 2,800.00.
        Assert.Equal(["Member (900.00)", "Visitor (2,800.00)"], s.Phone.Do(() => s.Phone.Find<Picker>("Picker_TypeGolfer_0_1").Items.ToList()));
        s.Phone.Pick("Picker_TypeGolfer_0_0", "Visitor");
        s.Phone.Pick("Picker_TypeGolfer_0_1", "Member");
        s.Phone.Type("Entry_Verify_Member_0_1", "T2001");
        s.Responsive("WSMemberVerify", () => s.Phone.Tap("Check"));
        s.Responsive("WSBookTimeGetRent", () => s.Phone.Tap("Continue"));
        Assert.Equal("GCRentPage", s.PageName);
        s.Phone.Pick("Picker_RentCount_0_0", "1");
        // One cart sets the rent summary to 800.00.
        Assert.Equal(("Cart", "800.00"), (Text(s, "Label_RentType_0_0"), Text(s, "Label_Summary")));
        s.Phone.Tap("Continue");

        Assert.Equal("GCBookingInfo", s.PageName);
        var texts = s.Phone.Texts();
        string[] summary = [Date, "07:02(A)", "2 Golfers", "Visitor", "2,800.00 THB", "Member", "T2001", "900.00 THB", "3,700.00", "Cart 1", "1 Teetime", "3,700.00"];
        // Filtering the texts keeps both screen order and repeats, so "3,700.00" must appear
        // twice. That sum is 2,800 + 900; the cart shows only as "Cart 1".
        Assert.Equal(summary, texts.Where(summary.Contains));
        s.Responsive("MSConfigMsg", () => s.Phone.Tap("Terms of Use"));
        Assert.Contains("Pay within 20 minutes or the booking lapses.", s.Phone.Screen());
        s.Phone.Back();
        s.Phone.Tap("Credit Card");
        s.Phone.Check("CheckBox_TermsofUse");
        s.Responsive("WSBookTime", () => s.Phone.Tap("Booking"));

        Assert.Equal("GCPayment", s.PageName);
        var b = Assert.Single(s.State.Bookings);
        // Credit Card gives payment_type=cr in the payment URL, and Thai QR gives qr.
        Assert.EndsWith($"/course/TALNERA/pay?cbcode=TALNERA&voucher={b.Voucher}&payment_type=cr", s.Phone.LastUrl);
        // MarkPaid runs while WSBookTimeGetVoucher is held, so the payment page must poll for the
        // voucher within 10 s and then see it paid.
        s.Responsive("WSBookTimeGetVoucher", () => Assert.True(s.State.MarkPaid(b.Voucher)));
        Until(s, () => Shown(s, "Frame_Success"), 10);
        // The trailing space in the tee-time text is part of the expected label.
        Assert.Equal((b.Voucher, Date, "07:02(A) (2 Golfers) ", "Paid", b.PayDate.Value.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture), "3,700.00"),
            (Text(s, "Label_Voucher"), Text(s, "Label_Date"), Text(s, "Label_Teetime"), Text(s, "Label_Status"), Text(s, "Label_PayDate"), Text(s, "Label_SumPrice")));
        Assert.Contains("Payment successful", s.Phone.Texts());

        var item = Assert.Single(b.Items);
        Assert.Equal(Qid("TALNEA", "07:02"), item.Qid);
        // Each golfer is stored with its type code, member id (empty for a visitor) and price.
        Assert.Equal([("VIS", "", 2800m), ("MEM", "T2001", 900m)], item.Golfers.Select(g => (g.Type, g.MemberId, g.Price)));
        // The rental goes into the remark, and the book name joins the first and last names.
        Assert.Equal(("Cart 1", "Tiger Woods", Email, true), (b.Remark, b.BookName, b.Email, b.Paid));
        Assert.Empty(s.Phone.Errors);
    }

    // ---- the faults the job rests on ----

    [Fact]
    public void A_tee_time_past_the_limit_is_not_selected()
    {
        using var s = new AppSession();
        // The limit is set on the server before sign-up, so the app reads 1 when the page loads.
        s.State.BookingLimit = 1;
        ToBookingPage(s);
        s.Phone.Tap("07:02");
        s.Phone.Tap("07:10");
        // The second tap is refused and the selection count stays at 1.
        Assert.Equal("Out of limited", Answer(s));
        Assert.Equal(("1", "(Maximum 1)"), (Text(s, "Label_Booking_Select_Count"), Text(s, "Label_MaximumBooking")));
        s.Phone.Tap("Continue");
        Assert.Equal($"{Date} 07:02(A)  Golfers 1-4", Text(s, "Label_Teetime_0"));
        Assert.False(Shown(s, "StackLayout_Teetime_1"));
        Assert.Empty(s.State.Bookings);
    }

    [Fact]
    public void The_server_refuses_a_tee_time_past_the_day_limit()
    {
        using var s = new AppSession();
        s.State.BookingLimit = 1;
        ToGolfers(s);
        // The user already holds a tee time that day.
        s.State.All.Add(new Booking
        {
            Voucher = "V1", Course = "TALNERA", RegisterQid = s.Registration(Email).Qid, Created = DateTime.Now,
            Items = { new BookingItem { Qid = Qid("TALNEA", "06:30"), Golfers = { new Golfer { Type = "VIS", Name = "Visitor", MemberId = "", Price = 2800 } } } },
        });
        // The extra booking was added straight to server state after the golfer page loaded, so
        // only the server's check at Booking can refuse.
        BookOneVisitor(s, "Thai QR");
        Assert.Equal("You can book at most 1 tee times a day", Answer(s));
        Assert.Equal("GCBookingInfo", s.PageName);
        Assert.Equal("V1", Assert.Single(s.State.Bookings).Voucher);
        // No payment page was opened.
        Assert.Null(s.Phone.LastUrl);
    }

    [Fact]
    public void One_golfer_is_too_few_where_the_course_takes_two()
    {
        using var s = new AppSession();
        // Without the regular prices the promotion blocks still get their heads.
        s.Drop("WSInfoPriceRegular");
        ToBookingPage(s, "Pine Valley Golf Field");
        // FirstOrDefault takes each grid's head row; with no rows it yields null and the assertion
        // fails.
        Assert.Equal(("Promotion 06:00-10:56", "Promotion 17:00-19:56"), (PriceRows(s, "Grid_Price_0").FirstOrDefault(), PriceRows(s, "Grid_Price_1").FirstOrDefault()));
        s.Phone.Tap("07:04");
        s.Phone.Tap("Continue");
        s.Phone.Pick("Picker_TypeGolfer_0_0", "Visitor");
        s.Phone.Tap("Continue");
        // The message names the course's 2-4 range.
        Assert.Equal($"Select golfers: {Date} 07:04(A)  Golfers 2-4", Answer(s));
        Assert.Equal("GCGolferSelectPage", s.PageName);
        Assert.Empty(s.State.Bookings);
    }

    [Fact]
    public void A_member_id_the_check_refuses_does_not_get_through()
    {
        using var s = new AppSession();
        ToGolfers(s);
        s.Phone.Pick("Picker_TypeGolfer_0_0", "Member");
        s.Phone.Type("Entry_Verify_Member_0_0", "T9999");
        s.Phone.Tap("Check");
        Assert.Equal("Member id T9999 is not known at Talnera Hills Golf Resort", Answer(s));
        // The error mark on the refused id stays shown, and Continue stays blocked.
        Assert.True(Shown(s, "Image_Verify_Error_0_0"));
        s.Phone.Tap("Continue");
        Assert.Equal("Please check the member ID first", Answer(s));
        Assert.Equal("GCGolferSelectPage", s.PageName);
        Assert.Empty(s.State.Bookings);
    }

    [Fact]
    public void Booking_needs_a_payment_type_and_the_terms_of_use_ticked()
    {
        using var s = new AppSession();
        ToGolfers(s);
        s.Phone.Pick("Picker_TypeGolfer_0_0", "Visitor");
        s.Phone.Tap("Continue");
        s.Phone.Tap("Continue");
        // The first Booking tap is held on MSUrlPaymentGet, which is asked for before the choice
        // of payment type is checked.
        s.Responsive("MSUrlPaymentGet", () => s.Phone.Tap("Booking"));
        Assert.Equal("Choose a payment method", Answer(s));
        s.Phone.Tap("Thai QR");
        // This second tap is not held, and its refusal needs no server reply.
        s.Phone.Tap("Booking");
        Assert.Equal("Please read and agree to the Terms of Use first", Answer(s));
        Assert.Equal("GCBookingInfo", s.PageName);
        Assert.Empty(s.State.Bookings);
    }

    [Fact]
    public void An_unpaid_voucher_keeps_the_payment_page_waiting_until_Back()
    {
        using var s = new AppSession();
        ToGolfers(s);
        BookOneVisitor(s, "Thai QR");
        var b = Assert.Single(s.State.Bookings);
        // Thai QR gives payment_type=qr.
        Assert.EndsWith($"voucher={b.Voucher}&payment_type=qr", s.Phone.LastUrl);
        // GCPayment polls for 20 minutes; its Back button comes after 30 polls.
        Until(s, () => s.Phone.Texts().Contains("Back"), 45);
        Assert.Contains("Please pay within 20 minutes.", s.Phone.Texts());
        Assert.False(Shown(s, "Frame_Success"));
        s.Phone.Tap("Back");
        Assert.Equal("GCHomePage", s.PageName);
        // Back leaves the voucher unpaid on the server.
        Assert.False(Assert.Single(s.State.Bookings).Paid);
    }
}
