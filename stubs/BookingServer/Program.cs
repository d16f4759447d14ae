// Stand-in for the booking server: the fixed API (/app_root/api/) and each course's API
// (/course/{id}/api/), an ASP.NET Core minimal API with all state in memory, on 127.0.0.1.
// dotnet run --project stubs/BookingServer -- --urls http://127.0.0.1:5080
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using BookingServer;

var app = Server.Start(args);
await app.WaitForShutdownAsync();

namespace BookingServer
{
    internal record OtpBody(string email, string code, string ip);
    internal record RegisterBody(string email, string title, string firstName, string lastName, string nationality, string mobilePhone, string pass, string ip);
    internal record RemoveBody(string qid, string email);
    internal record FavouriteBody(string ms_individual_qid, string ms_golf_course_id);

    public static partial class Server
    {
        /// <summary>Starts the server on url (e.g. http://127.0.0.1:0) with a fresh state, or the one given.</summary>
        public static WebApplication Start(string url, BookingState state = null) => Start(["--urls", url], state);

        public static WebApplication Start(string[] args, BookingState state = null)
        {
            // No config file watchers: tests start many servers in one process.
            args = [.. args, "--hostBuilder:reloadConfigOnChange=false"];
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ApplicationName = typeof(Server).Assembly.GetName().Name });
            if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSingleton(state ?? new BookingState());
            var app = builder.Build();
            // The app asks for api//ip: fold doubled slashes before routing.
            app.Use((ctx, next) =>
            {
                if (ctx.Request.Path.Value.Contains("//")) ctx.Request.Path = Regex.Replace(ctx.Request.Path.Value, "/{2,}", "/");
                return next(ctx);
            });
            var s = app.State();
            // Tests make a route fail as a dropped connection (Down) or answer late (Held).
            app.Use(async (ctx, next) =>
            {
                var route = ctx.Request.Path.Value.TrimEnd('/').Split('/').Last();
                bool down;
                Hold hold;
                lock (s) { down = s.Down.Contains(route); s.Held.TryGetValue(route, out hold); }
                if (down) { ctx.Abort(); return; }
                if (hold != null) { hold.Reached.TrySetResult(); await hold.Release.Task; }
                await next(ctx);
            });
            app.UseRouting();
            // One request at a time works on the state (the handlers are synchronous).
            EndpointFilterDelegate Locked(EndpointFilterFactoryContext _, EndpointFilterDelegate next) =>
                ic => { lock (s) return ValueTask.FromResult(next(ic).AsTask().GetAwaiter().GetResult()); };
            MapFixed(app.MapGroup("/app_root/api").AddEndpointFilterFactory(Locked), s);
            MapCourse(app.MapGroup("/course/{cb}").AddEndpointFilterFactory(Locked), s);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        public static BookingState State(this WebApplication app) => app.Services.GetRequiredService<BookingState>();

        // ---- replies: the JSON text wrapped once more as a JSON string, no escapes inside ----
        static readonly JsonSerializerOptions Opts = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static IResult Str(string s, int status = 200) =>
            Results.Text("\"" + s.Replace("\"", "\\\"") + "\"", "application/json", null, status);

        internal static IResult Json(object o, int status = 200) => Str(JsonSerializer.Serialize(o, Opts), status);

        internal static object Rt(string success = "", string error = "", string qid = "") => new { qid, success, dtl = "", error };

        /// <summary>User text as stored: no quote, backslash, control or surrogate characters.</summary>
        internal static string Clean(string s) =>
            new string((s ?? "").Where(ch => ch >= ' ' && ch != '"' && ch != '\\' && !char.IsSurrogate(ch)).ToArray()).Trim();

        internal static string Q(HttpContext ctx, string key) => ctx.Request.Query[key].ToString();

        internal static string Host(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}/";

        static bool IsEmail(string s) => Regex.IsMatch(s ?? "", @"^[^@\s""\\]+@[^@\s""\\]+\.[^@\s""\\]+$");

        static object CourseRow(HttpContext ctx, Course c) =>
            new { id = c.Id, name = c.Name, host = Host(ctx), api = $"{Host(ctx)}course/{c.Id}/api/", error = "", is_active = "Y" };

        static void MapFixed(RouteGroupBuilder api, BookingState s)
        {
            api.MapGet("/ip", (HttpContext ctx) =>
            {
                var ip = ctx.Connection.RemoteIpAddress;
                return Str(ip == null ? "" : (ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip).ToString());
            });
            api.MapGet("/CheckConnect", () => Str("1"));
            api.MapGet("/CheckVersion", () => Json(Rt(s.UpdateMode, "", s.LatestVersion)));
            api.MapGet("/MSGetPolicy", () => Str(Seed.Policy));
            api.MapGet("/MSNationalityGet", () => Json(Seed.Nationalities.Select(n => new { name = n })));

            api.MapGet("/MSGolfCourse", (HttpContext ctx) =>
            {
                string image = Q(ctx, "image"), id = Q(ctx, "id");
                if (image != "")
                {
                    var ci = Seed.Find(Path.GetFileNameWithoutExtension(image));
                    return Str(ci == null ? "" : $"{Host(ctx)}course/{ci.Id}/logo.png");
                }
                if (id == "") return Json(Seed.Courses.Select(c => CourseRow(ctx, c)));
                var course = Seed.Find(id);
                return course != null ? Json(CourseRow(ctx, course))
                    : Json(new { id, name = "", host = "", api = "", error = "Unknown golf course", is_active = "N" });
            });

            api.MapPost("/RTRequestOtp", (OtpBody b) =>
            {
                var email = (b?.email ?? "").Trim();
                if (!IsEmail(email)) return Json(Rt(error: "Invalid e-mail address"));
                var code = Random.Shared.Next(0, 1000000).ToString("000000");
                s.Otps[email] = (code, s.Clock().AddMinutes(Seed.OtpMinutes));
                Console.WriteLine($"mail to {email}: code {code}");
                return Json(Rt("The code has been sent to " + email));
            });

            api.MapPost("/RTCheckOtp", (OtpBody b) =>
            {
                var email = (b?.email ?? "").Trim();
                if (!s.Otps.TryGetValue(email, out var o) || o.Code != b?.code) return Json(Rt(error: "The code is not correct"));
                if (o.Until <= s.Clock()) return Json(Rt(error: "The code has expired, please ask for a new one"));
                s.Otps.Remove(email);
                var r = s.RegByEmail(email) ?? s.NewReg(email);
                return Json(Rt("OK", "", r.Qid));
            });

            api.MapGet("/RTRegister", (HttpContext ctx) =>
            {
                var r = s.Regs.GetValueOrDefault(Q(ctx, "qid")) ?? new Registration { Email = "" };
                return Json(new
                {
                    pin_password = r.Pin, firstName = r.FirstName, lastName = r.LastName, title = r.Title,
                    email = r.Email, mobilePhone = r.MobilePhone, nationality = r.Nationality,
                });
            });

            api.MapPost("/RTRegister", (RegisterBody b) =>
            {
                if (b == null || !IsEmail(b.email)) return Json(Rt(error: "Invalid e-mail address"));
                var f = new[] { ("title", b.title), ("first name", b.firstName), ("last name", b.lastName), ("mobile phone", b.mobilePhone) }
                    .FirstOrDefault(x => Clean(x.Item2) == "");
                if (f.Item1 != null) return Json(Rt(error: "Please fill in the " + f.Item1));
                if (!Seed.Nationalities.Contains(b.nationality)) return Json(Rt(error: "Please choose a nationality"));
                var r = s.RegByEmail(b.email.Trim()) ?? s.NewReg(b.email.Trim());
                bool made = r.FirstName != "";
                (r.Title, r.FirstName, r.LastName, r.Nationality, r.MobilePhone) =
                    (Clean(b.title), Clean(b.firstName), Clean(b.lastName), b.nationality, Clean(b.mobilePhone));
                if (r.Pin == "") r.Pin = "PIN" + Random.Shared.Next(100000, 1000000);
                return Json(Rt(made ? "Profile updated" : "Profile created", "", r.Qid));
            });

            api.MapPost("/RTRegisterRemove", (RemoveBody b) =>
            {
                var r = s.Regs.GetValueOrDefault(b?.qid ?? "");
                if (r == null || !string.Equals(r.Email, b.email?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return Json(Rt(error: "Account not found"));
                // As the app warns: the account goes with its reservations and booking history.
                s.Regs.Remove(r.Qid);
                s.All.RemoveAll(x => x.RegisterQid == r.Qid);
                return Json(Rt());
            });

            api.MapGet("/MSIndividualFavoriteGetCourse", (HttpContext ctx) =>
            {
                var fav = s.Regs.GetValueOrDefault(Q(ctx, "ms_individual_qid"))?.Favourites.Contains(Seed.Find(Q(ctx, "ms_golf_course_id"))?.Id ?? "") == true;
                return fav ? Json(Rt("Favourite")) : Json(Rt(error: "Not a favourite"), 404);
            });

            api.MapPost("/MSIndividualFavorite", (FavouriteBody b) => Favourite(s, b?.ms_individual_qid, b?.ms_golf_course_id, true));
            api.MapDelete("/MSIndividualFavorite", (HttpContext ctx) => Favourite(s, Q(ctx, "ms_individual_qid"), Q(ctx, "ms_golf_course_id"), false));
        }

        static IResult Favourite(BookingState s, string qid, string course, bool add)
        {
            var r = s.Regs.GetValueOrDefault(qid ?? "");
            var c = Seed.Find(course);
            if (r == null || c == null) return Json(Rt(error: "Unknown account or golf course"));
            if (add) r.Favourites.Add(c.Id); else r.Favourites.Remove(c.Id);
            return Json(Rt(add ? "Added to favourites" : "Removed from favourites"));
        }
    }
}
