using BookingServer;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xunit;

// Essentials and the dispatcher are process-wide: one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MauiAppOnlineBooking.Tests;

/// <summary>
/// The server stand-in on a free port of 127.0.0.1, BOOKING_API_URL pointing at it, a fresh data folder,
/// and the real app on the phone stand-in, driven as a user drives it.
/// </summary>
internal sealed class AppSession : IDisposable
{
    readonly WebApplication server = Server.Start("http://127.0.0.1:0");
    public BookingState State => server.State();
    public string Data { get; } = Directory.CreateTempSubdirectory("phone-").FullName;
    public Host Phone { get; private set; }

    public AppSession() => Environment.SetEnvironmentVariable("BOOKING_API_URL", server.Urls.First() + "/app_root/api/");

    public Host Start() => Phone = Host.Start(Data, TextWriter.Null);

    public Host Restart()
    {
        Phone.Stop();
        return Start();
    }

    public string PageName => Phone.TopPageType?.Name;

    internal Registration Registration(string email) => State.RegByEmail(email);

    /// <summary>From the login page: the e-mail, the privacy box, OK, then the code the server mailed.</summary>
    public void LogIn(string email)
    {
        Phone.Type("Entry_Email", email);
        Phone.Check("CheckBox_TermsofUse");
        Phone.Tap("OK");
        TypeCode(State.OtpFor(email));
    }

    /// <summary>Answers the alert on screen after checking its message.</summary>
    public void Answer(string message, string button)
    {
        Assert.Equal(message, Phone.CurrentAlert?.Message);
        Phone.Answer(button);
    }

    /// <summary>The server drops the connection on these routes (a failed network) until they are restored.</summary>
    public void Drop(params string[] routes) { lock (State) State.Down.UnionWith(routes); }
    public void Restore(params string[] routes) { lock (State) State.Down.ExceptWith(routes); }

    /// <summary>
    /// Runs the input while the server holds its answer to route, and checks that the phone still
    /// answers meanwhile: the app waits for the reply without blocking its UI thread.
    /// </summary>
    public void Responsive(string route, Action input)
    {
        var hold = new Hold();
        lock (State) State.Held[route] = hold;
        var run = Task.Run(input);
        bool reached = hold.Reached.Task.Wait(10000);
        bool answered = reached && Task.Run(() => Phone.Do(() => { })).Wait(2000);
        lock (State) State.Held.Remove(route);
        hold.Release.TrySetResult();
        run.GetAwaiter().GetResult();
        Assert.True(reached, route + " was not asked for");
        Assert.True(answered, "The phone froze while " + route + " was answered");
    }

    public void TypeCode(string code)
    {
        foreach (var digit in code) Phone.Tap(digit.ToString());
    }

    /// <summary>A new user from the first start to the Home tab: log in, make the profile, enter a course.</summary>
    public void SignUp(string email, string course = "Talnera Hills Golf Resort")
    {
        Start();
        LogIn(email);
        Phone.Type("Entry_Title", "Mr");
        Phone.Type("Entry_fName", "Tiger");
        Phone.Type("Entry_lName", "Woods");
        Phone.Pick("Picker_Nationality", "Thai");
        Phone.Type("Entry_MobilePhone", "0812345678");
        Phone.Tap("OK");
        Phone.Tap(course);
    }

    public void Dispose()
    {
        Phone?.Stop();
        server.StopAsync().Wait();
        Directory.Delete(Data, true);
    }
}
