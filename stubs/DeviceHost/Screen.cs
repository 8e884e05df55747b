// Stand-in for the phone's screen: prints the page on top as text and turns typed commands into
// the touches and keys Android would send. All behaviour stays in the app.
using System.Collections;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls.Internals;

namespace DeviceHost;

public class Screen
{
    readonly List<string> _notices = new();
    readonly List<string> _busy = new();
    readonly List<(Element Element, Action Tap, Action<string> Type)> _targets = new();
    readonly List<View> _keep = new();
    Question _question;

    public Func<Window> Window { get; set; }

    record Question(string Kind, string Title, string Message, string[] Buttons, TaskCompletionSource<string> Answer);

    public void Notice(string text) { lock (_notices) _notices.Add(text); }

    public IDisposable ShowBusy(string message)
    {
        lock (_busy) _busy.Add(message);
        return new Done(() => { lock (_busy) _busy.Remove(message); });
    }

    sealed class Done(Action action) : IDisposable { public void Dispose() => action(); }

    public Task<string> Ask(string kind, string title, string message, string[] buttons)
    {
        var question = new Question(kind, title, message, buttons.Where(b => b != null).ToArray(),
            new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously));
        _question = question;
        return question.Answer.Task;
    }

    /// <summary>A question (alert or action sheet) is waiting for an answer.</summary>
    public bool HasQuestion => _question != null;

    public bool Answer(string button)
    {
        var question = _question;
        var chosen = question?.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                     ?? question?.Buttons.FirstOrDefault(b => b.Contains(button, StringComparison.OrdinalIgnoreCase));
        if (chosen == null)
            return false;
        _question = null;
        question.Answer.SetResult(chosen);
        return true;
    }

    /// <summary>The page a user sees on top: a popup, a modal page or the Shell's page.</summary>
    public Page TopPage
    {
        get
        {
            var popup = Mopups.Services.MopupService.Instance.PopupStack.LastOrDefault();
            if (popup != null) return popup;
            var root = Window()?.Page;
            var modal = root?.Navigation.ModalStack.LastOrDefault();
            if (modal != null) return modal is NavigationPage nav ? nav.CurrentPage : modal;
            return root is Shell shell ? shell.CurrentPage : root;
        }
    }

    public string Render()
    {
        _targets.Clear();
        _keep.Clear();
        var text = new StringBuilder();
        lock (_notices)
        {
            foreach (var notice in _notices) text.AppendLine(notice);
            _notices.Clear();
        }
        var shell = Window()?.Page as Shell;
        if (shell is { FlyoutIsPresented: true })
        {
            text.AppendLine("=== menu ===");
            if (shell.FlyoutHeader is View header) Walk(header, text, 1);
            foreach (var item in shell.Items.Where(i => i.FlyoutItemIsVisible && i.IsVisible && i is FlyoutItem))
            {
                if (shell.ItemTemplate?.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    view.Parent = shell;
                    _keep.Add(view);
                    Walk(view, text, 1);
                }
                else AddTarget(item, text, 1, $"{item.Title}", () => shell.CurrentItem = item);
            }
        }
        else
        {
            var page = TopPage;
            text.AppendLine($"=== {page?.Title ?? page?.GetType().Name} ===");
            if (page != null)
            {
                foreach (var item in page.ToolbarItems)
                    AddTarget(item, text, 1, $"(toolbar) {(string.IsNullOrEmpty(item.Text) ? Describe(item.IconImageSource) : item.Text)}", () => ((IMenuItemController)item).Activate());
                Walk(page, text, 1);
            }
        }
        lock (_busy)
            foreach (var busy in _busy) text.AppendLine($"(busy: {busy})");
        if (_question != null)
        {
            text.AppendLine($"--- {_question.Kind}: {_question.Title} ---");
            if (!string.IsNullOrEmpty(_question.Message)) text.AppendLine(_question.Message);
            text.AppendLine("answer: " + string.Join(" | ", _question.Buttons));
        }
        return text.ToString();
    }

    void AddTarget(Element element, StringBuilder text, int depth, string line, Action tap = null, Action<string> type = null)
    {
        _targets.Add((element, tap, type));
        text.Append(' ', depth * 2).AppendLine($"[{_targets.Count}] {line}");
    }

    static string TextOf(Label label) =>
        label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

    void Walk(Element element, StringBuilder text, int depth)
    {
        // A hidden date or time picker behind a label stands for the dialog that tapping the label opens.
        if (element is VisualElement { IsVisible: false } and not (DatePicker or TimePicker))
            return;
        var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        Action tapAction = tap == null ? null : () => Tap(tap, (View)element);
        switch (element)
        {
            case Label label:
                var labelText = TextOf(label);
                if (tapAction != null) AddTarget(label, text, depth, $"({labelText})", tapAction);
                else if (!string.IsNullOrWhiteSpace(labelText)) text.Append(' ', depth * 2).AppendLine(labelText);
                return;
            case Button button:
                AddTarget(button, text, depth, $"({button.Text ?? Describe(button.ImageSource)}){(button.IsEnabled ? "" : " disabled")}", () => Press(button));
                return;
            case ImageButton imageButton:
                AddTarget(imageButton, text, depth, $"({Describe(imageButton.Source)}{Tint(imageButton.Source)})", () => Press(imageButton));
                return;
            case Logbook.MAUI.UI.Controls.DarkPickerEntry dark:
                // Android's hours and minutes dialog behind the entry: typing h:mm confirms it.
                AddTarget(dark, text, depth, $"{FieldName(dark)} (h:mm): \"{dark.Text}\"", null, v =>
                {
                    var time = TimeSpan.Parse(v);
                    dark.Hours = time.Hours;
                    dark.Minutes = time.Minutes;
                    dark.NotifyTimeChanged(new() { Hours = time.Hours, Minutes = time.Minutes });
                });
                return;
            case Entry entry:
                AddTarget(entry, text, depth, $"{FieldName(entry)}: \"{(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}\"",
                    tapAction ?? (() => entry.Focus()), v => entry.Text = v);
                return;
            case DatePicker datePicker:
                AddTarget(datePicker, text, depth, $"date: {datePicker.Date:dd/MM/yyyy}", tapAction, v => datePicker.Date = DateTime.TryParseExact(v, "dd/MM/yyyy", null, 0, out var d) ? d : DateTime.Parse(v));
                return;
            case TimePicker timePicker:
                AddTarget(timePicker, text, depth, $"time: {timePicker.Time:hh\\:mm}", tapAction, v => timePicker.Time = TimeSpan.Parse(v));
                return;
            case Picker picker:
                var choices = picker.ItemsSource?.Cast<object>().Select(i => i?.ToString()).ToList() ?? picker.Items.ToList();
                AddTarget(picker, text, depth, $"{picker.Title}: {picker.SelectedItem} (choices: {string.Join(" | ", choices)})", tapAction,
                    v => picker.SelectedIndex = choices.FindIndex(i => string.Equals(i, v, StringComparison.OrdinalIgnoreCase)));
                return;
            case Switch toggle:
                AddTarget(toggle, text, depth, $"switch {(toggle.IsToggled ? "on" : "off")}", () => toggle.IsToggled = !toggle.IsToggled);
                return;
            case WebView web:
                var html = (web.Source as HtmlWebViewSource)?.Html ?? (web.Source as UrlWebViewSource)?.Url ?? "";
                foreach (var line in Regex.Replace(Regex.Replace(html, @"<(br|/p|/h\d|/li|/div)[^>]*>", "\n"), "<[^>]+>", "")
                             .Split('\n').Select(l => System.Net.WebUtility.HtmlDecode(l).Trim()).Where(l => l.Length > 0))
                    text.Append(' ', depth * 2).AppendLine(line);
                return;
            case SwipeView swipe:
                foreach (var item in swipe.LeftItems.Concat(swipe.RightItems).OfType<SwipeItem>().Where(i => i.IsVisible))
                    AddTarget(item, text, depth, $"(swipe) {item.Text}", () => ((Microsoft.Maui.ISwipeItem)item).OnInvoked());
                break;
            case ListView list:
                WalkList(list, text, depth);
                return;
            case Image image when tapAction != null:
                AddTarget(image, text, depth, $"({Describe(image.Source)})", tapAction);
                return;
        }
        if (tapAction != null && element is View)
        {
            AddTarget(element, text, depth, "▸", tapAction);
            depth++;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, text, depth);
    }

    void Show(DataTemplate template, object item, Element parent, StringBuilder text, int depth, Action select)
    {
        var content = template?.CreateContent();
        var view = content as View ?? (content as ViewCell)?.View;
        if (view == null)
        {
            if (select != null) AddTarget(parent, text, depth, $"• {item}", select);
            else text.Append(' ', depth * 2).AppendLine($"• {item}");
            return;
        }
        view.BindingContext = item;
        view.Parent = parent;
        _keep.Add(view);
        if (select != null)
        {
            AddTarget(view, text, depth, "•", select);
            depth++;
        }
        Walk(view, text, depth);
    }

    void WalkList(ListView list, StringBuilder text, int depth)
    {
        if (list.Header is View header) Walk(header, text, depth);
        foreach (var item in list.ItemsSource?.Cast<object>() ?? [])
        {
            if (!list.IsGroupingEnabled)
            {
                Show(list.ItemTemplate, item, list, text, depth, SelectRow(list, item));
                continue;
            }
            Show(list.GroupHeaderTemplate, item, list, text, depth, null);
            foreach (var child in (IEnumerable)item)
                Show(list.ItemTemplate, child, list, text, depth + 1, SelectRow(list, child));
        }
        if (list.Footer is View footer) Walk(footer, text, depth);
    }

    /// <summary>A list whose selection is off has no row to select, only the taps inside its rows.</summary>
    static Action SelectRow(ListView list, object item) =>
        list.SelectionMode == ListViewSelectionMode.None ? null : () => list.SelectedItem = item;

    /// <summary>A font icon's colour when not white, which tells states apart (a yellow or a gray star).</summary>
    static string Tint(ImageSource source) =>
        source is FontImageSource { Color: { } color } && !color.Equals(Colors.White) ? " " + color.ToArgbHex() : "";

    static string Describe(ImageSource source) => source switch
    {
        FileImageSource file => file.File,
        FontImageSource font => "icon",
        null => "button",
        _ => source.GetType().Name
    };

    static void Press(IButton button)
    {
        button.Pressed();
        button.Released();
        button.Clicked();
    }

    static void Tap(TapGestureRecognizer tap, View view)
    {
        var send = typeof(TapGestureRecognizer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(m => m.Name == "SendTapped");
        if (send != null)
            send.Invoke(tap, send.GetParameters().Select((p, i) => i == 0 ? (object)view : null).ToArray());
        else if (tap.Command?.CanExecute(tap.CommandParameter) == true)
            tap.Command.Execute(tap.CommandParameter);
    }

    (Element Element, Action Tap, Action<string> Type)? Find(string what, bool typing)
    {
        if (int.TryParse(what, out var index) && index >= 1 && index <= _targets.Count)
            return _targets[index - 1];
        var candidates = _targets.Where(t => typing ? t.Type != null : t.Tap != null).ToList();
        string Name((Element Element, Action, Action<string>) t) => t.Element switch
        {
            Button b => b.Text, Label l => TextOf(l), Entry e => FieldName(e),
            Picker p => p.Title, ToolbarItem ti => ti.Text, SwipeItem si => si.Text, View v => string.Join(" ", Texts(v)), _ => null
        };
        return candidates.Cast<(Element, Action, Action<string>)?>().FirstOrDefault(t => string.Equals(Name(t.Value)?.Trim(), what, StringComparison.OrdinalIgnoreCase))
               ?? candidates.Cast<(Element, Action, Action<string>)?>().FirstOrDefault(t => Name(t.Value)?.Contains(what, StringComparison.OrdinalIgnoreCase) == true);
    }

    /// <summary>An entry's placeholder, or the label beside it (a floating title).</summary>
    static string FieldName(Entry entry)
    {
        if (!string.IsNullOrEmpty(entry.Placeholder)) return entry.Placeholder;
        for (Element parent = entry.Parent; parent != null && parent is not Page; parent = parent.Parent)
        {
            var label = ((IVisualTreeElement)parent).GetVisualChildren().OfType<Label>().Select(TextOf).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
            if (label != null) return label;
        }
        return null;
    }

    static IEnumerable<string> Texts(Element element) => element switch
    {
        Label l => [TextOf(l)],
        Button b => [b.Text],
        _ => ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().SelectMany(Texts)
    };

    public string TapOn(string what)
    {
        var target = Find(what, false);
        if (target?.Tap == null) return $"nothing to tap: {what}";
        target.Value.Tap();
        return null;
    }

    public string TypeInto(string what, string value)
    {
        var target = Find(what, true);
        if (target?.Type == null) return $"no field: {what}";
        target.Value.Type(value);
        // The whole value is set in one step and Completed is raised at once. A phone keyboard
        // changes the text key by key and raises Completed only on its return key.
        if (target.Value.Element is Entry entry) entry.SendCompleted();
        return null;
    }
}
