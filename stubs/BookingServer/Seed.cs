// Stand-in for the booking server: its seed data (courses, tee times, prices, members, rentals,
// nationalities, privacy policy). Texts hold no double quote or backslash: replies carry them as is.
namespace BookingServer;

/// <summary>A golfer type; prices are for weekday, weekend and holiday (wd, we, hol), by day and at night.</summary>
internal record GolferType(string Id, string Name, bool Verify, decimal[] Day, decimal[] Night);

/// <summary>A sub-course ("A", "B", night course "1") with a tee time every Every minutes from From to To.</summary>
internal record SubCourse(string Id, string From, string To, int Every);

internal record Rental(string Name, decimal Price, short Max);

internal record Promotion(string DayType, bool Night, string Name, decimal Price);

internal record Course(string Id, string Name, string Email, string Website, string Conditions, int Min, int Max,
    SubCourse[] Subs, GolferType[] Types, Rental[] Rentals, Promotion[] Promotions, Dictionary<string, string> Members)
{
    /// <summary>The first five characters of every tee-time qid of this course.</summary>
    public string Prefix => Id[..5];
}

internal static class Seed
{
    public static readonly TimeSpan NightFrom = new(17, 0, 0);
    public const int CutoffHours = 24, MoveDays = 30, OtpMinutes = 5;

    public static readonly Course[] Courses =
    [
        new("PNYGF", "Pine Valley Golf Field", "booking@pnygf.example", "http://www.pnygf.example/",
            "<h3>Terms of use</h3><p>Pay within 20 minutes or the booking lapses.</p><p>A tee time takes 2 to 4 golfers.</p>" +
            "<p>Moving or cancelling is possible until 24 hours before the tee time.</p><p>Members show their member card at the counter.</p>",
            2, 4,
            [new("A", "06:00", "10:56", 8), new("B", "06:00", "10:56", 8), new("1", "17:00", "19:56", 8)],
            [
                new("MEM", "Member", true, [800, 1000, 1000], [600, 800, 800]),
                new("VIS", "Visitor", false, [2500, 3200, 3500], [1800, 2200, 2400]),
                new("JUN", "Junior", false, [1200, 1500, 1500], [900, 1100, 1100]),
            ],
            [new("Cart", 700, 2), new("Caddie", 450, 4), new("Shoes", 300, 4), new("Clubs", 1200, 4)],
            [new("wd", false, "Package", 3900), new("wd", true, "Package", 2900)],
            new() { ["M1001"] = "Somchai Dee", ["M1002"] = "Anna Smith", ["M1003"] = "Kenji Sato" }),
        new("TALNERA", "Talnera Hills Golf Resort", "info@talnera.example", "http://www.talnera.example/",
            "<h3>Terms of use</h3><p>Pay within 20 minutes or the booking lapses.</p><p>A tee time takes 1 to 4 golfers.</p>" +
            "<p>Moving or cancelling is possible until 24 hours before the tee time.</p>",
            1, 4,
            [new("A", "06:30", "11:02", 8), new("B", "06:30", "11:02", 8)],
            [
                new("MEM", "Member", true, [900, 1200, 1200], null),
                new("VIS", "Visitor", false, [2800, 3600, 3900], null),
            ],
            [new("Cart", 800, 2), new("Caddie", 500, 4), new("Umbrella", 100, 4)],
            [new("we", false, "Package", 4500)],
            new() { ["T2001"] = "Malee Suk", ["T2002"] = "John Brown" }),
    ];

    public static Course Find(string id) => Courses.FirstOrDefault(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase));

    /// <summary>Holidays as MM-dd, every year.</summary>
    public static readonly string[] Holidays = ["01-01", "04-06", "04-13", "04-14", "04-15", "05-01", "07-28", "08-12", "10-23", "12-05", "12-10", "12-31"];

    public static readonly string[] Nationalities =
        ["Thai", "American", "Australian", "British", "Chinese", "French", "German", "Indian", "Japanese", "Korean", "Malaysian", "Singaporean", "Other"];

    public const string Policy =
        "<h3>Privacy policy</h3><p>We keep your e-mail, name, nationality and phone number to manage your account and bookings.</p>" +
        "<p>We send one-time codes to your e-mail to sign you in.</p><p>We do not share your data except with the golf course you book.</p>" +
        "<p>You can remove your account at any time from the Account tab.</p>";
}
