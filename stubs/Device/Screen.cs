// Draws the app's current page as text, numbering what can be used, and runs the commands on it.
using System.Collections;
using System.Reflection;
using Android.App;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

sealed class Screen(MauiAppCompatActivity activity)
{
    readonly List<object> numbered = new();
    readonly Dictionary<(ItemsView, int, object), View> templates = new();
    readonly List<string> lines = new();

    Window Window => activity.MauiWindow!;
    IMauiContext Context => Window.Handler!.MauiContext!;

    /// <summary>What the renderer does: realizes the shell's current content and gives the shown page a handler.</summary>
    public bool Realize()
    {
        var page = Window.Page;
        if (page is Shell shell && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content && content.Page is null)
        {
            PlatformHandler.Attach(content.GetOrCreateContent(), Context);
            return true;
        }
        var shown = CurrentPage();
        if (shown is not null && shown.Handler is null)
        {
            PlatformHandler.Attach(shown, Context);
            return true;
        }
        return false;
    }

    Page? CurrentPage()
    {
        var root = Window.Page;
        var page = root?.Navigation.ModalStack.LastOrDefault() ?? root;
        return page switch
        {
            Shell shell => shell.CurrentPage,
            NavigationPage navigation => navigation.CurrentPage,
            _ => page
        };
    }

    public void Print(List<string> notices)
    {
        numbered.Clear();
        lines.Clear();
        var page = CurrentPage();
        Add(0, $"== {page?.Title} ==");
        if (Window.Page is Shell shell && page is not null && Shell.GetNavBarIsVisible(page) && Shell.GetTitleView(shell) is View titleView)
            Walk(titleView, 0, "title bar: ");
        if (page is ContentPage contentPage && contentPage.Content is not null) Walk(contentPage.Content, 0);
        if (AlertDialog.Current is AlertDialog dialog)
            Add(0, $"[dialog] {dialog.Title}: {dialog.Message} | buttons: {string.Join(" / ", new[] { dialog.Accept, dialog.Cancel }.Where(b => b is not null))}");
        foreach (var notice in notices) Add(0, "* " + notice);
        Console.WriteLine(string.Join(Environment.NewLine, lines));
    }

    public void PrintMenu()
    {
        numbered.Clear();
        lines.Clear();
        if (Window.Page is not Shell shell)
        {
            Console.WriteLine("! no menu on this page");
            return;
        }
        Add(0, "== menu ==");
        if (shell.FlyoutHeader is View header) Walk(header, 0);
        foreach (var item in shell.Items.Where(i => i.IsVisible && i.FlyoutItemIsVisible && i.Items.All(s => s.FlyoutItemIsVisible && s.Items.All(c => c.FlyoutItemIsVisible))))
            Add(0, $"[{Number(item)}] {item.Title}");
        if (shell.FlyoutFooter is View footer) Walk(footer, 0);
        Console.WriteLine(string.Join(Environment.NewLine, lines));
    }

    void Add(int depth, string text) => lines.Add(new string(' ', depth * 2) + text);

    int Number(object element)
    {
        numbered.Add(element);
        return numbered.Count;
    }

    void Walk(Element element, int depth, string prefix = "")
    {
        if (element is VisualElement { IsVisible: false }) return;
        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
        {
            Add(depth, $"[{Number(view)}] tappable:");
            depth++;
        }
        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrEmpty(text)) Add(depth, prefix + text);
                break;
            case Entry entry:
                var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                Add(depth, $"[{Number(entry)}] entry '{entry.Placeholder}': {shown}{(entry.IsReadOnly ? " (read-only)" : "")}");
                break;
            case Button button:
                Add(depth, $"[{Number(button)}] button '{button.Text?.Trim()}'{(button.IsEnabled ? "" : " (disabled)")}");
                break;
            case RadioButton radio:
                Add(depth, $"[{Number(radio)}] radio '{radio.Content}'{(radio.IsChecked ? " (checked)" : "")}");
                break;
            case Picker picker:
                var items = picker.ItemsSource?.Cast<object>().Select(i => i?.ToString()) ?? picker.Items;
                Add(depth, $"[{Number(picker)}] picker '{picker.Title}': {string.Join(" | ", items)}; selected: {picker.SelectedItem}");
                break;
            case DatePicker datePicker:
                Add(depth, $"[{Number(datePicker)}] date picker: {datePicker.Date:yyyy-MM-dd}");
                break;
            case ActivityIndicator { IsRunning: true }:
                Add(depth, "(busy)");
                break;
            case Image image:
                if (image.Source is FileImageSource file) Add(depth, "image: " + file.File);
                break;
            case CarouselView carousel:
                var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
                Add(depth, $"[{Number(carousel)}] carousel, item {(count == 0 ? 0 : carousel.Position + 1)} of {count}:");
                var current = carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position);
                if (current is not null) Walk(ItemView(carousel, carousel.Position, current), depth + 1);
                break;
            case ItemsView list:
                var all = list.ItemsSource?.Cast<object>().ToList() ?? new();
                Add(depth, $"[{Number(list)}] list, {all.Count} items:");
                for (var i = 0; i < all.Count; i++)
                {
                    Add(depth + 1, $"item {i + 1}{(list is SelectableItemsView s && Equals(s.SelectedItem, all[i]) ? " (selected)" : "")}:");
                    Walk(ItemView(list, i, all[i]), depth + 2);
                }
                break;
            case Layout layout:
                foreach (var child in layout.Children.OfType<Element>()) Walk(child, depth);
                break;
            case ContentView { Content: not null } contentView:
                Walk(contentView.Content, depth);
                break;
            case ScrollView { Content: not null } scroll:
                Walk(scroll.Content, depth);
                break;
            case Border { Content: not null } border:
                Walk(border.Content, depth);
                break;
        }
    }

    /// <summary>An item drawn through the list's template or template selector, kept while shown.</summary>
    View ItemView(ItemsView list, int index, object item)
    {
        if (templates.TryGetValue((list, index, item), out var view)) return view;
        var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
        view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
        view.BindingContext = item;
        view.Parent = list;
        templates[(list, index, item)] = view;
        return view;
    }

    /// <summary>Runs a command on an element of the last screen; returns an error, or null.</summary>
    public string? Run(string command, int number, string argument)
    {
        if (command == "back")
        {
            if (!((IWindow)Window).BackButtonClicked())
            {
                Console.WriteLine("(the app was closed)");
                Environment.Exit(0);
            }
            return null;
        }
        if (number < 1 || number > numbered.Count) return $"no element {number} on the screen";
        var element = numbered[number - 1];
        switch (command, element)
        {
            // Text is set in one step and MaxLength is not applied; on a device the keyboard stops
            // at MaxLength and TextChanged fires per keystroke.
            case ("type", Entry entry):
                if (entry.IsReadOnly || !entry.IsEnabled) return "the entry is read-only";
                entry.Text = argument;
                return null;
            // Only Clicked is raised, while a real touch raises Pressed and Released first.
            case ("tap", Button button):
                if (!button.IsEnabled) return "the button is disabled";
                ((IButton)button).Clicked();
                return null;
            case ("tap", RadioButton radio):
                radio.IsChecked = true;
                return null;
            // Fires every tap recognizer at once and ignores NumberOfTapsRequired and Buttons,
            // which MAUI checks before raising Tapped.
            case ("tap", View view) when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                        .Invoke(tap, [view, null]);
                return null;
            case ("pick", Picker picker):
                var items = (picker.ItemsSource ?? (IList)picker.Items).Cast<object>().ToList();
                var index = items.FindIndex(i => i?.ToString() == argument);
                if (index < 0) return "no such item";
                picker.SelectedIndex = index;
                return null;
            case ("pick", DatePicker datePicker):
                datePicker.Date = DateTime.Parse(argument, System.Globalization.CultureInfo.InvariantCulture);
                return null;
            // Selects even when SelectionMode is None, which MAUI's CollectionView would not do
            // for a tap.
            case ("select", SelectableItemsView list):
                var all = list.ItemsSource.Cast<object>().ToList();
                var k = int.Parse(argument);
                if (k < 1 || k > all.Count) return "no such item";
                list.SelectedItem = all[k - 1];
                return null;
            // Raises the event whatever RemainingItemsThreshold is, while MAUI raises it only when
            // scrolling nears the end.
            case ("more", ItemsView list):
                typeof(ItemsView).GetMethod("SendRemainingItemsThresholdReached", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!
                    .Invoke(list, null);
                return null;
            case ("go", ShellItem item):
                ((IShellController)Shell.Current).OnFlyoutItemSelected(item);
                return null;
        }
        return $"cannot {command} element {number}";
    }
}
