// Stand-in for the booking server: all its state, in memory. Tests reach it through Server.State(app).
using System.Globalization;

namespace BookingServer;

public class Golfer
{
    public string Type { get; set; }
    public string Name { get; set; }
    public string MemberId { get; set; }
    public decimal Price { get; set; }
}

/// <summary>One tee time of a booking. Qid is its current tee time (it changes on a move).</summary>
public class BookingItem
{
    public string Qid { get; set; }
    public bool Moved { get; set; }
    public bool Cancelled { get; set; }
    public List<Golfer> Golfers { get; } = new();
    public DateTime At => DateTime.ParseExact(Qid[6..], "yyyyMMddHHmm", CultureInfo.InvariantCulture);
}

public class Booking
{
    public string Voucher { get; set; }
    public string Course { get; set; }
    public string RegisterQid { get; set; }
    public string BookName { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public string Remark { get; set; }
    public DateTime Created { get; set; }
    public bool Paid { get; set; }
    public DateTime? PayDate { get; set; }
    /// <summary>"cr" or "qr", recorded when the payment page is opened.</summary>
    public string PaymentType { get; set; } = "";
    public List<BookingItem> Items { get; } = new();
    public decimal Amount => Items.Where(i => !i.Cancelled).Sum(i => i.Golfers.Sum(g => g.Price));
}

internal class Registration
{
    public string Qid, Email, Pin = "", Title = "", FirstName = "", LastName = "", Nationality = "", MobilePhone = "";
    public HashSet<string> Favourites = new();
}

/// <summary>
/// The server's state. Everything the routes do happens under a lock on this object. Tests use the
/// public members: the one-time code sent to an e-mail, marking a voucher paid (the payment page never
/// does), the app version and update mode, the booking limit, and the bookings.
/// </summary>
public class BookingState
{
    public string LatestVersion { get; set; } = "1.0";
    /// <summary>F, U, P or S: what CheckVersion tells an app whose version is not LatestVersion.</summary>
    public string UpdateMode { get; set; } = "P";
    /// <summary>IndividualMaximumBook: tee times a user may hold per day at one course.</summary>
    public int BookingLimit { get; set; } = 2;
    /// <summary>The server's "now" (code expiry, past tee times, the 24-hour move and cancel limit).</summary>
    public Func<DateTime> Clock { get; set; } = () => DateTime.Now;
    /// <summary>Routes (the last part of the path, as "MSSiteLogo") whose connection drops, as on a failed network.</summary>
    public HashSet<string> Down { get; } = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>Routes whose answer waits until the test releases it, as on a slow network.</summary>
    public Dictionary<string, Hold> Held { get; } = new(StringComparer.OrdinalIgnoreCase);

    internal readonly Dictionary<string, (string Code, DateTime Until)> Otps = new(StringComparer.OrdinalIgnoreCase);
    internal readonly Dictionary<string, Registration> Regs = new();
    internal readonly List<Booking> All = new();
    int _reg = 1000, _voucher = 100000;

    /// <summary>The one-time code last sent to this e-mail while still valid, else null.</summary>
    public string OtpFor(string email)
    {
        lock (this) return Otps.TryGetValue(email ?? "", out var o) && o.Until > Clock() ? o.Code : null;
    }

    /// <summary>The billing service's word that a voucher is paid. False for an unknown, paid or fully cancelled one.</summary>
    public bool MarkPaid(string voucher)
    {
        lock (this)
        {
            var b = All.FirstOrDefault(x => x.Voucher == voucher);
            if (b == null || b.Paid || b.Items.All(i => i.Cancelled)) return false;
            b.Paid = true;
            b.PayDate = Clock();
            return true;
        }
    }

    public List<Booking> Bookings { get { lock (this) return All.ToList(); } }

    internal Registration RegByEmail(string email) =>
        Regs.Values.FirstOrDefault(r => string.Equals(r.Email, email, StringComparison.OrdinalIgnoreCase));

    internal Registration NewReg(string email)
    {
        var r = new Registration { Qid = "RT" + ++_reg, Email = email };
        Regs[r.Qid] = r;
        return r;
    }

    internal string NextVoucher() => "V" + ++_voucher;

    // ---- tee times and prices ----
    internal static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    internal static bool TryDate(string s, out DateTime d) => DateTime.TryParseExact(s, "dd/MM/yyyy", Inv, DateTimeStyles.None, out d);

    internal static string DayType(DateTime d) =>
        Seed.Holidays.Contains(d.ToString("MM-dd", Inv)) ? "hol" : d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday ? "we" : "wd";

    internal static IEnumerable<(string Qid, DateTime At, string Sub)> Slots(Course c, DateTime day)
    {
        foreach (var s in c.Subs)
            for (var t = TimeSpan.Parse(s.From, Inv); t <= TimeSpan.Parse(s.To, Inv); t += TimeSpan.FromMinutes(s.Every))
                yield return (c.Prefix + s.Id + day.Add(t).ToString("yyyyMMddHHmm", Inv), day.Add(t), s.Id);
    }

    /// <summary>A qid is valid when it names a tee time of the course's schedule.</summary>
    internal static bool TryQid(Course c, string qid, out DateTime at)
    {
        at = default;
        return qid?.Length == 18 && qid.StartsWith(c.Prefix)
            && DateTime.TryParseExact(qid[6..], "yyyyMMddHHmm", Inv, DateTimeStyles.None, out at)
            && Slots(c, at.Date).Any(s => s.Qid == qid);
    }

    internal static decimal? Price(GolferType t, DateTime at) =>
        (at.TimeOfDay >= Seed.NightFrom ? t.Night : t.Day)?[DayType(at) switch { "wd" => 0, "we" => 1, _ => 2 }];

    internal int Booked(Course c, string qid, BookingItem except = null) =>
        All.Where(b => b.Course == c.Id).SelectMany(b => b.Items)
           .Where(i => !i.Cancelled && i.Qid == qid && i != except).Sum(i => i.Golfers.Count);

    /// <summary>"A" free, "B" partly booked, "N" not bookable (past, or fewer than need places left).</summary>
    internal string SlotStatus(Course c, string qid, DateTime at, int need, BookingItem except = null)
    {
        int left = c.Max - Booked(c, qid, except);
        return at <= Clock() || left < need ? "N" : left == c.Max ? "A" : "B";
    }

    internal bool Changeable(BookingItem i) => !i.Cancelled && i.At > Clock().AddHours(Seed.CutoffHours);

    internal (DateTime From, DateTime To) MoveWindow(BookingItem i) => (Clock().Date, i.At.Date.AddDays(Seed.MoveDays));

    internal static (string Code, string Text) Status(Booking b, BookingItem i) =>
        i.Cancelled ? ("C", "Cancelled") : !b.Paid ? ("O", "Waiting for payment") : i.Moved ? ("M", "Moved") : ("S", "Paid");
}

/// <summary>A held route: Reached is set when a request for it arrives, which then waits for Release.</summary>
public sealed class Hold
{
    public TaskCompletionSource Reached { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public TaskCompletionSource Release { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
}
