// Stand-in for the phone: the console. Starts the real app on the host (Host.cs), prints its screen,
// reads commands from standard input (so a whole job can be piped in) and prints the screen after each.
using System.Globalization;
using Phone;

string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mauiapponlinebooking-phone");
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else
    {
        Console.Error.WriteLine("usage: Phone [--data FOLDER]   (then commands on stdin; see README)");
        return 2;
    }
}

Console.WriteLine($"[phone] data folder {Path.GetFullPath(data)}");
using var phone = Host.Start(data);
bool leaving = false;
// The app may quit itself (a forced update) while we wait for input: then the program ends too.
_ = phone.Exited.ContinueWith(_ => { if (!leaving) { Console.Out.Flush(); Environment.Exit(0); } });
Console.WriteLine(phone.Screen());

while (Console.ReadLine() is { } line)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#')) continue;
    Console.WriteLine("> " + line);
    var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    string command = words[0].ToLowerInvariant();
    string arg = words.Length > 1 ? line[(line.IndexOf(' ') + 1)..].Trim() : "";
    string target = words.Length > 1 ? words[1] : "";
    string rest = words.Length > 2 ? words[2] : "";
    try
    {
        switch (command)
        {
            case "tap": Each(arg, phone.Tap, phone.Tap); break;
            case "check": Each(arg, phone.Check, phone.Check); break;
            case "type": Each(target, n => phone.Type(n, rest), s => phone.Type(s, rest)); break;
            case "pick": Each(target, n => phone.Pick(n, rest), s => phone.Pick(s, rest)); break;
            case "date": Each(target, n => phone.Date(n, rest), s => phone.Date(s, rest)); break;
            case "refresh": phone.Refresh(); break;
            case "back": phone.Back(); break;
            case "answer": phone.Answer(arg); break;
            case "wait": phone.Wait(double.Parse(arg.Length > 0 ? arg : "1", CultureInfo.InvariantCulture)); break;
            case "show": phone.Settle(); break;
            case "quit": leaving = true; return 0;
            default:
                Console.WriteLine("! commands: tap N, type N TEXT, pick N ITEM, check N, date N dd/MM/yyyy, refresh, back, answer BUTTON, wait SECONDS, show, quit");
                continue;
        }
    }
    catch (Exception e) when (e is InvalidOperationException or FormatException)
    {
        Console.WriteLine("! " + e.Message);
    }
    if (phone.Ended) break;
    Console.WriteLine(phone.Screen());
}
leaving = true;
return 0;

// N is the number on the screen; anything else is an x:Name or a text on the screen ("7" is the text 7).
static void Each(string target, Action<int> byNumber, Action<string> byName)
{
    if (int.TryParse(target, out int n)) byNumber(n);
    else byName(target.Length > 1 && target[0] == '"' && target[^1] == '"' ? target[1..^1] : target);
}
