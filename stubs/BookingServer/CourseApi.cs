// Stand-in for the booking server: each course's API under /course/{id}/api/ (the course comes from
// the path), its logo and the payment page, which stands in for the payment provider and never marks paid.
using static BookingServer.BookingState;

namespace BookingServer;

internal record BookBody(string rt_register_qid, string qid, string golfer_id, string golfer_name, string member_id, string verify_id,
    string bookname, string phone, string email, decimal price, string ip, string remark);
internal record ChangeBody(string cbcode, string individual_qid, string booking_number, string itemcode, string itemcode_old, string itemcode_new);

public static partial class Server
{
    const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

    static Course C(HttpContext ctx) => Seed.Find(ctx.Request.RouteValues["cb"] as string);
    static string Day(DateTime t) => t.ToString("dd/MM/yyyy", Inv);
    static string Tee(DateTime t) => t.ToString("dd/MM/yyyy HH:mm", Inv);
    static string Stamp(DateTime t) => t.ToString("yyyy-MM-dd HH:mm", Inv);
    static string Money(decimal m) => m.ToString("0.##", Inv);
    static string PayName(string t) => t == "cr" ? "Credit card" : t == "qr" ? "Thai QR" : "";

    /// <summary>A booking item of this course by voucher and tee time, the active one first; owner null skips the owner check.</summary>
    static (Booking, BookingItem) Find(BookingState s, Course c, string voucher, string itemcode, string owner)
    {
        var b = s.All.FirstOrDefault(x => x.Voucher == voucher && x.Course == c.Id && (owner == null || x.RegisterQid == owner));
        return (b, b?.Items.OrderBy(i => i.Cancelled).FirstOrDefault(i => i.Qid == itemcode));
    }

    /// <summary>A row a tee time; status is the colour code (M, S, O, C), or on the voucher view Paid or Unpaid.</summary>
    static object BookRow(Booking b, BookingItem i, bool voucherView) => BookRow(b, i, Status(b, i), voucherView ? b.Paid ? "Paid" : "Unpaid" : Status(b, i).Code);

    static object BookRow(Booking b, BookingItem i, (string Code, string Text) st, string status) => new
    {
        qid = i.Qid, voucher = b.Voucher, teetime = Tee(i.At), course = i.Qid[5..6],
        member_id = string.Join(" ", i.Golfers.Where(g => g.MemberId != "").Select(g => g.MemberId)),
        name = b.BookName, phone = b.Phone, count = i.Golfers.Count.ToString(), usercode = b.RegisterQid, timestamp = Stamp(b.Created),
        remark = b.Remark, price = Money(i.Golfers.Sum(g => g.Price)), email = b.Email, status, status_dtl = st.Text,
        pay_date = b.PayDate is { } p ? Stamp(p) : "", invouce = b.Paid ? "INV" + b.Voucher[1..] : "",
        enable_dtl = st.Code is "M" or "S" or "O" ? "Y" : "N", payment_type = PayName(b.PaymentType),
    };

    static void MapCourse(RouteGroupBuilder g, BookingState s)
    {
        g.AddEndpointFilter(async (ic, next) => C(ic.HttpContext) == null ? Str("Unknown golf course", 404) : await next(ic));
        g.MapGet("/logo.png", () => Results.Bytes(Convert.FromBase64String(Png), "image/png"));
        var api = g.MapGroup("/api");

        api.MapGet("/MSSiteLogo", (HttpContext ctx) => Json(Rt($"{Host(ctx)}course/{C(ctx).Id}/logo.png")));
        api.MapGet("/CourseInformation", (HttpContext ctx) => Json(new { email = C(ctx).Email, website = C(ctx).Website }));
        api.MapGet("/MSConfigMsg", (HttpContext ctx) => Str(Q(ctx, "topic") == "Conditions" ? C(ctx).Conditions : ""));
        api.MapGet("/WSDayType", (HttpContext ctx) => Json(new { day_type = TryDate(Q(ctx, "date"), out var d) ? DayType(d) : "" }));
        api.MapGet("/IndividualMaximumBook", () => Results.Text(s.BookingLimit.ToString(), "text/plain"));
        api.MapGet("/MSUrlPaymentGet", (HttpContext ctx) => Json(Rt($"{Host(ctx)}course/{C(ctx).Id}/pay")));
        api.MapGet("/WSBookTimeGetRent", (HttpContext ctx) =>
            Json(C(ctx).Rentals.Select(r => new { name = r.Name, price = r.Price.ToString("#,##0", Inv), maximum = r.Max })));

        api.MapGet("/WSMemberVerify", (HttpContext ctx) =>
            C(ctx).Members.TryGetValue(Q(ctx, "member_id"), out var name) ? Json(Rt(name))
                : Json(Rt(error: $"Member id {Clean(Q(ctx, "member_id"))} is not known at {C(ctx).Name}")));

        // Prices by time band (day and night), for the date's day type: regular, and the promotions of that day type.
        api.MapGet("/WSInfoPriceRegular", (HttpContext ctx) => Json(PriceInfo(C(ctx), Q(ctx, "date"), false)));
        api.MapGet("/WSInfoPricePromotion", (HttpContext ctx) => Json(PriceInfo(C(ctx), Q(ctx, "date"), true)));

        // Golfer types for the date and time; golfer_name is the bare name, the golfer page adds " (price)".
        api.MapGet("/WSPriceDateTime", (HttpContext ctx) =>
        {
            var c = C(ctx);
            var hhmm = new string(Q(ctx, "time").Where(char.IsDigit).ToArray()).PadLeft(4, '0');
            if (!TryDate(Q(ctx, "date"), out var d) || !TimeSpan.TryParseExact(hhmm, "hhmm", Inv, out var t)) return Json(Array.Empty<object>());
            return Json(c.Types.Where(x => Price(x, d + t) != null).Select(x => new
            {
                golfer_id = x.Id, golfer_name = x.Name, golfer_verify = x.Verify ? "Y" : "N", golfer_verify_data = x.Verify ? "member_id" : "",
                golfer_verify_child = "N", price = Price(x, d + t).Value, golfer_min = c.Min, golfer_max = c.Max,
            }));
        });

        // Every tee time of the day. From the move page (itemcode given) the booking's own tee time, those
        // outside the move window and those without room for its golfers are not bookable.
        api.MapGet("/WSTeetimeGet", (HttpContext ctx) =>
        {
            var c = C(ctx);
            if (!TryDate(Q(ctx, "date"), out var day)) return Json(Array.Empty<object>());
            bool moving = Q(ctx, "itemcode") != "";
            var (_, item) = Find(s, c, Q(ctx, "booking_number"), Q(ctx, "itemcode"), Q(ctx, "ms_individual_qid"));
            var w = item == null ? default : s.MoveWindow(item);
            return Json(Slots(c, day).Select(x => new
            {
                qid = x.Qid, datetime = Tee(x.At), teeoff = x.At.ToString("HH:mm", Inv), course = x.Sub,
                book_status = !moving ? s.SlotStatus(c, x.Qid, x.At, c.Min)
                    : item == null || !s.Changeable(item) || x.Qid == item.Qid || x.At.Date < w.From || x.At.Date > w.To ? "N"
                    : s.SlotStatus(c, x.Qid, x.At, item.Golfers.Count, item),
            }));
        });

        api.MapPost("/WSBookTime", (HttpContext ctx, List<BookBody> rows) =>
        {
            var (b, error) = Book(s, C(ctx), rows);
            return Json(new { voucher = b?.Voucher ?? "", success = b == null ? "" : "Booked, please pay within 20 minutes", error });
        });

        api.MapGet("/WSBookTimeGetVoucher", (HttpContext ctx) =>
        {
            var b = s.All.FirstOrDefault(x => x.Voucher == Q(ctx, "voucher") && x.Course == C(ctx).Id);
            return Json(b?.Items.OrderBy(i => i.Cancelled).Select(i => BookRow(b, i, true)));
        });

        api.MapGet("/WSBookTimeGetRegister", (HttpContext ctx) =>
            Json(s.All.Where(b => b.Course == C(ctx).Id && b.RegisterQid == Q(ctx, "register_qid")).OrderByDescending(b => b.Created)
                .SelectMany(b => b.Items.Select(i => BookRow(b, i, false)))));

        api.MapGet("/WSBookDetailItemcode", (HttpContext ctx) =>
        {
            var (b, i) = Find(s, C(ctx), Q(ctx, "voucher"), Q(ctx, "itemcode"), null);
            if (i == null) return Json(Array.Empty<object>());
            var ok = s.Changeable(i) ? "y" : "n";
            var dtl = i.Cancelled ? "Cancelled" : ok == "y" ? "Can be moved or cancelled until " + Tee(i.At.AddHours(-Seed.CutoffHours)) : "Can no longer be moved or cancelled";
            return Json(i.Golfers.Select(g => new
            {
                qid = i.Qid, teetime = Tee(i.At), course = i.Qid[5..6], golfer_id = g.Type, golfer_name = g.Name, member_id = g.MemberId,
                price = g.Price, move_status = ok, cancel_status = ok, cancel_dtl = dtl, remark = b.Remark,
            }));
        });

        api.MapGet("/WSMoveCancelCondition", (HttpContext ctx) =>
        {
            var (_, i) = Find(s, C(ctx), Q(ctx, "booking_number"), Q(ctx, "itemcode"), Q(ctx, "ms_individual_qid"));
            if (i == null || !s.Changeable(i)) return Json(Rt(error: "This tee time can no longer be moved or cancelled"));
            var (from, to) = s.MoveWindow(i);
            return Json(Rt($"<p>A tee time can be moved or cancelled until {Seed.CutoffHours} hours before it starts.</p>" +
                $"<p>It can be moved to a free tee time from {Day(from)} to {Day(to)} for the same golfers.</p>" +
                "<p>A cancelled tee time is refunded to the card or account it was paid from.</p>", "", $"{Day(from)}-{Day(to)}"));
        });

        api.MapPost("/WSBookCancel", (HttpContext ctx, ChangeBody m) =>
        {
            var (_, i) = Find(s, C(ctx), m?.booking_number, m?.itemcode, m?.individual_qid ?? "");
            if (i == null || i.Cancelled) return Json(Rt(error: "Booking not found"));
            if (!s.Changeable(i)) return Json(Rt(error: $"It cannot be cancelled less than {Seed.CutoffHours} hours before the tee time"));
            i.Cancelled = true;
            return Json(Rt("Your tee time has been cancelled"));
        });

        api.MapPost("/WSMoveTeetime", (HttpContext ctx, ChangeBody m) =>
        {
            var c = C(ctx);
            var (_, i) = Find(s, c, m?.booking_number, m?.itemcode_old, m?.individual_qid ?? "");
            if (i == null || i.Cancelled) return Json(Rt(error: "Booking not found"));
            if (!s.Changeable(i)) return Json(Rt(error: $"It cannot be moved less than {Seed.CutoffHours} hours before the tee time"));
            var (from, to) = s.MoveWindow(i);
            if (!TryQid(c, m.itemcode_new, out var at) || at.Date < from || at.Date > to || m.itemcode_new == i.Qid)
                return Json(Rt(error: $"Choose a tee time from {Day(from)} to {Day(to)}"));
            if (s.SlotStatus(c, m.itemcode_new, at, i.Golfers.Count, i) == "N") return Json(Rt(error: "That tee time is no longer available"));
            (i.Qid, i.Moved) = (m.itemcode_new, true);
            return Json(Rt("Tee time moved to " + Tee(at)));
        });

        // The payment page (billing stand-in): shows the voucher and amount, records the chosen method, never marks paid.
        g.MapGet("/pay", (HttpContext ctx) =>
        {
            var b = s.All.FirstOrDefault(x => x.Voucher == Q(ctx, "voucher") && x.Course == C(ctx).Id);
            if (b == null) return Results.Content("<html><body><h1>Unknown voucher</h1></body></html>", "text/html", null, 404);
            if (!b.Paid && Q(ctx, "payment_type") is "cr" or "qr") b.PaymentType = Q(ctx, "payment_type");
            var lines = string.Concat(b.Items.Where(i => !i.Cancelled).Select(i =>
                $"<li>{Tee(i.At)} course {i.Qid[5]}: {i.Golfers.Count} golfers, {i.Golfers.Sum(x => x.Price).ToString("#,##0.00", Inv)} THB</li>"));
            return Results.Content($"<html><body><h1>{C(ctx).Name}: payment</h1><p>Voucher {b.Voucher}</p><ul>{lines}</ul>" +
                $"<p>Amount {b.Amount.ToString("#,##0.00", Inv)} THB by {PayName(b.PaymentType)}</p><p>Status: {(b.Paid ? "Paid" : "Waiting for payment")}</p>" +
                "<p>This page stands in for the payment provider: it takes no payment.</p></body></html>", "text/html");
        });
    }

    static IEnumerable<object> PriceInfo(Course c, string date, bool promotion)
    {
        if (!TryDate(date, out var d)) return [];
        var bands = c.Subs.GroupBy(x => TimeSpan.Parse(x.From, Inv) >= Seed.NightFrom)
            .Select(g => (Night: g.Key, Start: TimeSpan.Parse(g.Min(x => x.From), Inv), Label: g.Min(x => x.From) + "-" + g.Max(x => x.To)));
        return bands.SelectMany(band => promotion
            ? c.Promotions.Where(p => p.Night == band.Night && p.DayType == DayType(d)).Select(p => (object)new { time = band.Label, golfer_name = p.Name, price = p.Price })
            : c.Types.Where(t => Price(t, d + band.Start) != null).Select(t => (object)new { time = band.Label, golfer_name = t.Name, price = Price(t, d + band.Start).Value }))
            .ToList();
    }

    /// <summary>Checks and stores a booking: tee times bookable, golfers within limits, members known, rentals in stock, the day limit.</summary>
    static (Booking, string) Book(BookingState s, Course c, List<BookBody> rows)
    {
        if (rows == null || rows.Count == 0) return (null, "Nothing to book");
        if (!s.Regs.TryGetValue(rows[0].rt_register_qid ?? "", out var reg) || rows.Any(r => r.rt_register_qid != reg.Qid))
            return (null, "Please log in again");
        var now = s.Clock();
        var b = new Booking
        {
            Course = c.Id, RegisterQid = reg.Qid, Created = now, Remark = Clean(rows[0].remark),
            BookName = Clean(rows[0].bookname) is "" ? $"{reg.FirstName} {reg.LastName}".Trim() : Clean(rows[0].bookname),
            Phone = Clean(rows[0].phone) is "" ? reg.MobilePhone : Clean(rows[0].phone),
            Email = Clean(rows[0].email) is "" ? reg.Email : Clean(rows[0].email),
        };
        foreach (var grp in rows.GroupBy(r => r.qid ?? ""))
        {
            if (!TryQid(c, grp.Key, out var at)) return (null, $"Unknown tee time {Clean(grp.Key)}");
            int n = grp.Count();
            if (n < c.Min || n > c.Max) return (null, $"A tee time takes {c.Min} to {c.Max} golfers");
            if (s.SlotStatus(c, grp.Key, at, n) == "N") return (null, $"The tee time {Tee(at)} is no longer available");
            var item = new BookingItem { Qid = grp.Key };
            foreach (var r in grp)
            {
                var t = c.Types.FirstOrDefault(x => x.Id == r.golfer_id);
                if (t == null || Price(t, at) == null) return (null, $"Golfer type {Clean(r.golfer_id)} cannot play at {Tee(at)}");
                if (t.Verify && !c.Members.ContainsKey(r.member_id ?? "")) return (null, $"Member id {Clean(r.member_id)} is not known");
                if (t.Verify && item.Golfers.Any(x => x.MemberId == r.member_id)) return (null, $"Member id {r.member_id} is there twice");
                item.Golfers.Add(new Golfer { Type = t.Id, Name = t.Name, MemberId = t.Verify ? r.member_id : "", Price = Price(t, at).Value });
            }
            b.Items.Add(item);
        }
        var held = s.All.Where(x => x.Course == c.Id && x.RegisterQid == reg.Qid).SelectMany(x => x.Items).Where(i => !i.Cancelled).ToList();
        if (b.Items.GroupBy(i => i.At.Date).Any(day => day.Count() + held.Count(i => i.At.Date == day.Key) > s.BookingLimit))
            return (null, $"You can book at most {s.BookingLimit} tee times a day");
        foreach (var part in b.Remark.Split(", ", StringSplitOptions.RemoveEmptyEntries))
        {
            int sp = part.LastIndexOf(' ');
            var rent = sp > 0 ? c.Rentals.FirstOrDefault(r => r.Name == part[..sp]) : null;
            if (rent == null || !int.TryParse(part[(sp + 1)..], out var k) || k < 1 || k > rent.Max) return (null, $"Cannot rent {part}");
        }
        b.Voucher = s.NextVoucher();
        s.All.Add(b);
        return (b, "");
    }
}
