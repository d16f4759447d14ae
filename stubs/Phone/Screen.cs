// Stand-in for the phone: its screen. The page on top is written as text, element by element in
// order; everything that can be touched gets a number. Open popups and the pending alert come last,
// over the page.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Phone;

public sealed partial class Host
{
    /// <summary>The page the user sees: the modal on top, else the top of the navigation stack or Shell tab.</summary>
    public Page? TopPage()
    {
        var modals = window.Navigation.ModalStack;
        return Resolve(modals.Count > 0 ? modals[^1] : window.Page);

        static Page? Resolve(Page? page) => page switch
        {
            Shell shell => Resolve(shell.CurrentPage),
            NavigationPage nav => Resolve(nav.CurrentPage),
            TabbedPage tabs => Resolve(tabs.CurrentPage),
            FlyoutPage flyout => Resolve(flyout.Detail),
            _ => page,
        };
    }

    /// <summary>The type of the page on top (null while none is shown).</summary>
    public Type? TopPageType => Ended ? null : Do(() => TopPage()?.GetType());

    /// <summary>The screen as text: header line, page elements, Shell tabs, popups, then the alert.</summary>
    public string Screen() => Ended ? "(the app is not running)" : Do(() => Render().Text);

    /// <summary>An element of the page on top (or its title view or an open popup) by x:Name, visible or not.</summary>
    public T? Find<T>(string name) where T : Element => Do(() =>
        Roots().SelectMany(Descendants).OfType<T>().FirstOrDefault(e => e.StyleId == name || e.AutomationId == name));

    /// <summary>The texts of the visible labels, buttons and entries of the screen, in order.</summary>
    public IReadOnlyList<string> Texts() => Do(() =>
        Roots().SelectMany(Visible).Select(TextOf).Where(t => !string.IsNullOrEmpty(t)).Select(t => t!).ToList());

    // By number on the screen, else by x:Name, else by text (exact, then contained).
    Element Touchable(object target) => Do(() =>
    {
        var all = Render().Touchables;
        if (target is int n)
            return n >= 1 && n <= all.Count ? all[n - 1] : throw new InvalidOperationException($"There is no [{n}] on the screen (1 to {all.Count}).");
        var s = (string)target;
        return all.FirstOrDefault(e => e.StyleId == s || e.AutomationId == s)
            ?? all.FirstOrDefault(e => Same(Caption(e), s))
            ?? all.FirstOrDefault(e => Caption(e).Contains(s, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"Nothing on the screen is named or reads \"{s}\".");
    });

    // The page on top, its title view and the open popups.
    IEnumerable<Element> Roots()
    {
        var page = TopPage();
        if (page == null) yield break;
        if ((Shell.GetTitleView(page) ?? NavigationPage.GetTitleView(page)) is { } titleView) yield return titleView;
        yield return page;
        foreach (var popup in Popup.Opened) yield return popup;
    }

    // Children in reading order: a Grid's by row, then column.
    static IEnumerable<Element> Children(Element e)
    {
        var children = ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>();
        return e is Grid ? children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn) : children;
    }

    static IEnumerable<Element> Descendants(Element e) => Children(e).SelectMany(Descendants).Prepend(e);

    static IEnumerable<Element> Visible(Element e) =>
        e is VisualElement { IsVisible: false } ? [] : Children(e).SelectMany(Visible).Prepend(e);

    static bool IsTouchable(Element e) => e is IButton or InputView or CheckBox or Picker or DatePicker
        || e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static string? TextOf(Element e) => e switch
    {
        Label l => l.Text ?? (l.FormattedText == null ? null : string.Concat(l.FormattedText.Spans.Select(s => s.Text))),
        Button b => b.Text,
        InputView i => i.Text,
        _ => null,
    };

    // What a touchable reads as, for finding it by text: its own text, else its placeholder or the texts inside it.
    string Caption(Element e) => e switch
    {
        ShellSection tab => tab.Title ?? "",
        _ => TextOf(e) is { Length: > 0 } t ? t
            : e is InputView i ? i.Placeholder ?? ""
            : e is Picker p ? p.Title ?? ""
            : string.Join(" ", Visible(e).Skip(1).Select(TextOf).Where(t => !string.IsNullOrEmpty(t))),
    };

    sealed record Rendered(string Text, List<Element> Touchables);

    Rendered Render()
    {
        var text = new StringBuilder();
        var touchables = new List<Element>();
        var page = TopPage();
        if (page == null) return new("(no page yet)", touchables);
        var popups = Popup.Opened.ToList();
        bool covered = popups.Count > 0; // a popup takes the touches

        text.AppendLine($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"")} ==");
        var titleView = Shell.GetTitleView(page) ?? NavigationPage.GetTitleView(page);
        foreach (var root in Roots().Where(r => r is not Popup))
            Write(root, "", !covered);
        if (window.Page is Shell shell && Shell.GetTabBarIsVisible(page) && shell.CurrentItem is { } bar && bar.Items.Count > 1)
        {
            text.Append("tabs:");
            foreach (var tab in bar.Items.Where(t => t.IsVisible))
            {
                text.Append(covered ? " " : $" [{Add(tab)}] ").Append($"\"{tab.Title}\"").Append(tab == bar.CurrentItem ? "*" : "");
            }
            text.AppendLine();
        }
        foreach (var popup in popups)
        {
            text.AppendLine($"-- popup {popup.GetType().Name} --");
            Write(popup, "  ", true);
        }
        if (CurrentAlert is { } alert)
        {
            text.AppendLine($"-- {alert.Kind}{(alert.Title == null ? "" : $" \"{alert.Title}\"")} --");
            if (!string.IsNullOrEmpty(alert.Message)) text.AppendLine(alert.Message);
            text.AppendLine("buttons: " + string.Join(" ", alert.Buttons.Select(b => $"[{b}]"))
                + (alert.Kind == "prompt" ? " (or answer TEXT)" : ""));
        }
        return new(text.ToString().TrimEnd(), touchables);

        int Add(Element e) { touchables.Add(e); return touchables.Count; }

        void Write(Element e, string indent, bool numbered)
        {
            if (e is VisualElement { IsVisible: false }) return;
            bool touchable = numbered && IsTouchable(e);
            string? line = Describe(e);
            if (touchable)
            {
                line ??= "tap";
                if (e is VisualElement { IsEnabled: false }) line += " (disabled)";
            }
            if (line != null)
            {
                if (!string.IsNullOrEmpty(e.StyleId) && e is not Page) line = line.Insert(line.IndexOf(' ') is var i and > 0 ? i : line.Length, " " + e.StyleId);
                text.AppendLine(indent + (touchable ? $"[{Add(e)}] " : "") + line);
            }
            if (e is WebView or Picker or DatePicker or InputView or IButton) return;
            var childIndent = touchable ? indent + "  " : indent; // texts inside a tappable frame belong to it
            foreach (var child in Children(e).Where(c => e is not Page || c != titleView)) Write(child, childIndent, numbered);
        }
    }

    static string? Describe(Element e) => e switch
    {
        Page => null,
        Label l => string.IsNullOrEmpty(TextOf(l)) ? null : $"label \"{TextOf(l)}\"",
        Button b => $"button \"{b.Text}\"",
        ImageButton b => $"imagebutton {Source(b.Source)}",
        InputView i => $"{i.GetType().Name.ToLowerInvariant()} \"{i.Text}\""
            + (string.IsNullOrEmpty(i.Placeholder) ? "" : $" placeholder \"{i.Placeholder}\"")
            + (i is Entry { IsPassword: true } ? " (password)" : "") + (i.IsReadOnly ? " (read-only)" : ""),
        CheckBox c => $"check {(c.IsChecked ? "[x]" : "[ ]")}",
        Picker p => $"picker \"{(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")}\""
            + (string.IsNullOrEmpty(p.Title) ? "" : $" title \"{p.Title}\"") + $" items: {string.Join(" | ", p.Items)}",
        DatePicker d => $"date {d.Date:dd/MM/yyyy} (from {d.MinimumDate:dd/MM/yyyy} to {d.MaximumDate:dd/MM/yyyy})",
        Image i => $"image {Source(i.Source)}",
        WebView w => "web" + (w.Source switch
        {
            HtmlWebViewSource h => "\n" + HtmlText(h.Html),
            UrlWebViewSource u => " " + u.Url,
            _ => " (empty)",
        }),
        ActivityIndicator a => a.IsRunning ? "spinner (busy)" : null,
        RefreshView r => r.IsRefreshing ? "refreshing..." : null,
        _ => null,
    };

    static string Source(ImageSource? source) => source switch
    {
        null => "(none)",
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString() ?? "(uri)",
        _ => $"({source.GetType().Name.Replace("ImageSource", "").ToLowerInvariant()})",
    };

    static string HtmlText(string? html)
    {
        if (string.IsNullOrEmpty(html)) return "    (empty)";
        var text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<\s*(br|/p|/div|/h\d|/li|/tr|p|div|li|tr|h\d)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
        text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
        var lines = text.Split('\n').Select(l => Regex.Replace(l, @"\s+", " ").Trim()).Where(l => l.Length > 0);
        return string.Join("\n", lines.Select(l => "    " + l));
    }
}
