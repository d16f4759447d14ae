// Stand-in for the CommunityToolkit.Maui package (not served here): the Popup members, the ShowPopup
// extension, the builder extension and the toolkit XAML namespace that the app uses, nothing more.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Views
{
    /// <summary>
    /// A view shown over a page until it is closed. The host (the phone) draws the popups in Opened over
    /// the page on top.
    /// </summary>
    public class Popup : ContentView
    {
        static readonly List<Popup> opened = new();

        public static IReadOnlyList<Popup> Opened => opened;

        public Color Color { get; set; } = Colors.White;

        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

        public Page? Host { get; private set; }

        internal void Open(Page page)
        {
            Host = page;
            if (!opened.Contains(this))
                opened.Add(this);
        }

        public void Close(object? result = null)
        {
            opened.Remove(this);
            Host = null;
        }
    }

    public static class PopupExtensions
    {
        public static void ShowPopup(this Page page, Popup popup) => popup.Open(page);
    }
}

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}
