/*
 * Checks the static helpers of Function one rule per test, asserting the string, date or exception
 * each returns for fixed inputs, empty and null cases included. Most run without the app. The last
 * two start it through AppSession and make their calls inside Phone.Do; one also drops a server
 * route first to check that a failed request leaves no error behind.
 */
using Master.Api;
using Master.Functions;
using Xunit;

namespace MauiAppOnlineBooking.Tests;

// The rules in Master.Functions.Function that the jobs rest on, one test a rule with its cases.
public class FunctionRuleTests
{
    [Fact]
    public void ClearJsonString_unwraps_a_reply_sent_as_a_JSON_string()
    {
        // The outer quotes and the escaping are stripped, leaving the inner JSON. A bare "x"
        // throws an ArgumentException or a type derived from it.
        Assert.Equal("{\"qid\":\"1.0\",\"success\":\"P\"}", Function.ClearJsonString("\"{\\\"qid\\\":\\\"1.0\\\",\\\"success\\\":\\\"P\\\"}\""));
        Assert.Equal("[{\"name\":\"Thai\"}]", Function.ClearJsonString("\"[{\\\"name\\\":\\\"Thai\\\"}]\""));
        Assert.Equal("1", Function.ClearJsonString("\"1\""));
        Assert.ThrowsAny<ArgumentException>(() => Function.ClearJsonString("x"));
    }

    [Fact]
    public void QidTeetime_readers_take_course_date_and_time_from_fixed_places()
    {
        // In "PNYGFA202612140730" the course letter sits at index 5, the date at 6-13 and the time
        // at 14-17. An input too short for a part gives "" for it.
        Assert.Equal("A", Function.QidTeetimeToCourse("PNYGFA202612140730"));
        Assert.Equal("14/12/2026", Function.QidTeetimeToDate("PNYGFA202612140730"));
        Assert.Equal("07:30", Function.QidTeetimeToTime("PNYGFA202612140730"));
        Assert.Equal("", Function.QidTeetimeToDate("PNYGFA2026"));
        Assert.Equal("", Function.QidTeetimeToTime("PNYGFA20261214"));
        Assert.Equal("", Function.QidTeetimeToCourse("PNYG"));
    }

    [Fact]
    public void Date_converters_use_dd_MM_yyyy_and_give_empty_for_no_date()
    {
        var at = new DateTime(2026, 12, 14, 7, 30, 0);
        Assert.Equal("14/12/2026", Function.DateToStr(at));
        Assert.Equal("", Function.DateToStr(null));
        // DateTime.MinValue counts as no date, the same as null.
        Assert.Equal("", Function.DateToStr(DateTime.MinValue));
        Assert.Equal("07:30", Function.DateTimeToTime(at));
        Assert.Equal(at.Date, Function.DateToDate("14/12/2026"));
        // A wrong date format gives MinValue here, while DatetimeToDatetime below throws
        // FormatException.
        Assert.Equal(DateTime.MinValue, Function.DateToDate("2026-12-14"));
        Assert.Equal("14/12/2026", Function.DatetimeToDate("14/12/2026 07:30"));
        // A date with no time part gives "".
        Assert.Equal("", Function.DatetimeToDate("14/12/2026"));
        Assert.Equal("07:30", Function.StringDatetimeToTime("14/12/2026 07:30"));
        Assert.Equal(at, Function.DatetimeToDatetime("14/12/2026 07:30"));
        Assert.Throws<FormatException>(() => Function.DatetimeToDatetime("2026-12-14 07:30"));
        // 14 Dec 2026 is a Monday, and the result is three lower-case letters.
        Assert.Equal("mon", Function.DateToDayString(at));
    }

    [Fact]
    public void GetLgFormString_picks_a_variant_and_falls_back_to_the_whole_text()
    {
        // Index 1 picks the text after "-#-". Text without the separator comes back whole, and
        // null or empty comes back as "".
        Assert.Equal("Wrong code", Function.GetLgFormString("รหัสผิด-#-Wrong code", 1));
        Assert.Equal("Wrong code", Function.GetLgFormString("Wrong code", 1));
        Assert.Equal("", Function.GetLgFormString(null, 1));
        Assert.Equal("", Function.GetLgFormString("", 1));
    }

    [Fact]
    public void GetLgId_finds_the_entry_by_id_or_gives_the_id_back()
    {
        // Entries are split on "@@", id and text on "::", then the variant on "-#-". An unknown
        // id, or an index past the variants, returns the id itself.
        const string lg = "ok::ตกลง-#-OK@@cancel::ยกเลิก-#-Cancel";
        Assert.Equal("Cancel", Function.GetLgId(lg, "cancel", 1));
        Assert.Equal("ตกลง", Function.GetLgId(lg, "ok", 0));
        Assert.Equal("back", Function.GetLgId(lg, "back", 1));
        Assert.Equal("ok", Function.GetLgId(lg, "ok", 5));
    }

    [Fact]
    public void IsValidEmail_needs_a_name_an_at_and_a_dotted_domain()
    {
        // Surrounding spaces are allowed; each false case lacks a part, has a bare domain, or has
        // a space inside.
        Assert.True(Function.IsValidEmail(" golfer@club.example "));
        Assert.False(Function.IsValidEmail("golfer.club.example"));
        Assert.False(Function.IsValidEmail("@club.example"));
        Assert.False(Function.IsValidEmail("golfer@club"));
        Assert.False(Function.IsValidEmail("golfer@club."));
        Assert.False(Function.IsValidEmail("golf er@club.example"));
        Assert.False(Function.IsValidEmail("   "));
    }

    [Fact]
    public void CreateMD5_gives_lowercase_hex_or_empty()
    {
        // "abc" hashes to 32 lowercase hex digits, and empty or null gives "".
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Function.CreateMD5("abc"));
        Assert.Equal("", Function.CreateMD5(""));
        Assert.Equal("", Function.CreateMD5(null));
    }

    [Fact]
    public void GetPriceGolferGroup_gives_the_promotion_price_of_the_day_type_in_the_time_window()
    {
        var rows = new List<pc_regular>
        {
            new() { time_begin = new TimeSpan(6, 0, 0), time_end = new TimeSpan(12, 0, 0), gf_golfer_group_id = "VIS", p_online_wd_pc_greenfee_price = 1500, p_online_we_pc_greenfee_price = 2000, p_online_hol_pc_greenfee_price = 2200 },
            new() { time_begin = new TimeSpan(6, 0, 0), time_end = new TimeSpan(12, 0, 0), gf_golfer_group_id = "MEM", p_online_wd_pc_greenfee_price = 900 },
        };
        // The window includes both ends, so 12:00 and 06:00 match. The day type picks the wd, we
        // or hol price, written without decimals.
        Assert.Equal("1500", Function.GetPriceGolferGroup(rows, new TimeSpan(12, 0, 0), "VIS", "wd", "promotion"));
        Assert.Equal("2000", Function.GetPriceGolferGroup(rows, new TimeSpan(6, 0, 0), "VIS", "we", "promotion"));
        Assert.Equal("2200", Function.GetPriceGolferGroup(rows, new TimeSpan(8, 0, 0), "VIS", "hol", "promotion"));
        Assert.Equal("900", Function.GetPriceGolferGroup(rows, new TimeSpan(8, 0, 0), "MEM", "wd", "promotion"));
        // "regular", an unknown day type or a time outside every window each give "".
        Assert.Equal("", Function.GetPriceGolferGroup(rows, new TimeSpan(8, 0, 0), "VIS", "wd", "regular"));
        Assert.Equal("", Function.GetPriceGolferGroup(rows, new TimeSpan(8, 0, 0), "VIS", "xx", "promotion"));
        Assert.Equal("", Function.GetPriceGolferGroup(rows, new TimeSpan(13, 0, 0), "VIS", "wd", "promotion"));
    }

    [Fact]
    public void SetSecondsGetOTP_stores_the_period_it_is_given()
    {
        using var s = new AppSession();
        s.Start();
        // Set and get run together on the app so the stored value is read back right away.
        Assert.Equal(30, s.Phone.Do(() => { Function.SetSecondsGetOTP(30); return Function.GetSecondsGetOTP(); }));
    }

    [Fact]
    public void SetMBMemberAccressPinLog_lets_a_failed_request_go_without_a_crash()
    {
        using var s = new AppSession();
        s.Start();
        s.Drop("MSIndividualLoginPinHis");
        s.Phone.Do(() => new Function().SetMBMemberAccressPinLog("RT1001"));
        // Settle lets the background request fail before Errors is checked.
        s.Phone.Settle();
        Assert.Empty(s.Phone.Errors);
    }
}
