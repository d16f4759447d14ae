// Stand-in for the phone: its device services (MAUI Essentials). Preferences and SecureStorage live in
// a JSON file in the data folder, so a restart keeps the session; Browser, PhoneDialer and Email print
// what they would open. They are installed into the Essentials statics through a throw-away MauiApp.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Phone;

static class DeviceServices
{
    public static void Install(string dataFolder, Assembly app, Action<string> opened)
    {
        Directory.CreateDirectory(dataFolder);
        var store = new Store(Path.Combine(dataFolder, "phone-storage.json"));
        var builder = MauiApp.CreateBuilder(useDefaults: false);
        builder.ConfigureEssentials(); // its initializer copies these into Preferences.Default etc.
        builder.Services
            .AddSingleton<IPreferences>(new FilePreferences(store))
            .AddSingleton<ISecureStorage>(new FileSecureStorage(store))
            .AddSingleton<IDeviceInfo>(new PhoneDeviceInfo())
            .AddSingleton<IAppInfo>(new PhoneAppInfo(app))
            .AddSingleton<IConnectivity>(new PhoneConnectivity())
            .AddSingleton<IBrowser>(new PhoneBrowser(opened))
            .AddSingleton<IPhoneDialer>(new PhoneDialerStandIn(opened))
            .AddSingleton<IEmail>(new PhoneEmail(opened));
        builder.Build().Dispose();
        // Named font sizes in XAML (FontSize="Large") ask the platform: Android's sizes.
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new AndroidFontSizes());
    }
}

sealed class AndroidFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Caption => 12, NamedSize.Title => 24, NamedSize.Header => 96, _ => 14,
    };
}

/// <summary>A string dictionary saved to a JSON file on every change.</summary>
sealed class Store(string file)
{
    readonly Dictionary<string, string> values =
        File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new() : new();

    public string? Get(string key) { lock (values) return values.GetValueOrDefault(key); }

    public void Set(string key, string? value)
    {
        lock (values)
        {
            if (value == null) values.Remove(key); else values[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public void RemoveAll(string prefix)
    {
        lock (values) foreach (var key in values.Keys.Where(k => k.StartsWith(prefix)).ToList()) Set(key, null);
    }
}

sealed class FilePreferences(Store store) : IPreferences
{
    static string Key(string key, string? shared) => "pref:" + (shared == null ? "" : shared + ":") + key;

    public bool ContainsKey(string key, string? sharedName = null) => store.Get(Key(key, sharedName)) != null;
    public void Remove(string key, string? sharedName = null) => store.Set(Key(key, sharedName), null);
    /// <summary>
    /// Clearing without a shared name drops every "pref:" key, shared ones included, unlike MAUI,
    /// which clears only the default container.
    /// </summary>
    public void Clear(string? sharedName = null) => store.RemoveAll(Key("", sharedName));

    public void Set<T>(string key, T value, string? sharedName = null) => store.Set(Key(key, sharedName),
        value is DateTime d ? d.ToBinary().ToString(CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        var text = store.Get(Key(key, sharedName));
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        try
        {
            return text == null ? defaultValue
                : type == typeof(DateTime) ? (T)(object)DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                : (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
        {
            return defaultValue;
        }
    }
}

sealed class FileSecureStorage(Store store) : ISecureStorage
{
    public Task<string?> GetAsync(string key) => Task.FromResult(store.Get("secure:" + key));
    public Task SetAsync(string key, string value) { store.Set("secure:" + key, value); return Task.CompletedTask; }
    public bool Remove(string key) { var had = store.Get("secure:" + key) != null; store.Set("secure:" + key, null); return had; }
    public void RemoveAll() => store.RemoveAll("secure:");
}

/// <summary>
/// Every value is fixed here, unlike MAUI, which reads them from the running device.
/// </summary>
sealed class PhoneDeviceInfo : IDeviceInfo
{
    public string Model => "StandIn1";
    public string Manufacturer => "Headless";
    public string Name => "StandInPhone";
    public string VersionString => "14.0";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

sealed class PhoneAppInfo(Assembly app) : IAppInfo
{
    public string PackageName => Name.ToLowerInvariant();
    public string Name => app.GetName().Name!;
    // The build file's <Version>1.0</Version> is the informational version (less "+commit").
    public string VersionString => app.GetCustomAttribute<AssemblyInformationalVersionAttribute>()!.InformationalVersion.Split('+')[0];
    public Version Version => app.GetName().Version!;
    public string BuildString => Version.Build.ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// Does nothing here, unlike MAUI, which opens the app's system settings page.
    /// </summary>
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

sealed class PhoneConnectivity : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    /// <summary>
    /// Handlers are dropped and the event never fires, unlike MAUI, which raises it when network
    /// access changes.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

sealed class PhoneBrowser(Action<string> opened) : IBrowser
{
    /// <summary>
    /// Only reports the address and returns true, unlike MAUI, which opens a browser.
    /// </summary>
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        opened("[browser] " + uri);
        return Task.FromResult(true);
    }
}

sealed class PhoneDialerStandIn(Action<string> opened) : IPhoneDialer
{
    public bool IsSupported => true;
    /// <summary>
    /// Only reports the number, unlike MAUI, which opens the dialer.
    /// </summary>
    public void Open(string number) => opened("[dialer] " + number);
}

sealed class PhoneEmail(Action<string> opened) : IEmail
{
    public bool IsComposeSupported => true;

    /// <summary>
    /// Only reports the message, unlike MAUI, which opens a mail composer.
    /// </summary>
    public Task ComposeAsync(EmailMessage? message)
    {
        opened($"[email] to {string.Join(", ", message?.To ?? [])} subject \"{message?.Subject}\" body \"{message?.Body}\"");
        return Task.CompletedTask;
    }
}
