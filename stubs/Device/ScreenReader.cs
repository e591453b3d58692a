// Reads what the phone shows as text: the visible page (top modal, else the main page down through navigation
// and tab containers), an open slide menu, the top popup, open dialogs; and keeps each shown element with its
// text, x:Name and AutomationId so that commands can find it and tap it as the platform does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Android.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DeviceStandIn
{
    internal sealed class Node
    {
        public Element Element;
        public string Text;
        public string Name;
        public int Layer;
        public Func<string> Action;

        public bool Tappable => Action != null;

        public string Tap() => Action();
    }

    internal sealed class Screen
    {
        public string Text;
        public List<Node> Nodes;

        /// <summary>
        /// The element called so: by x:Name or AutomationId, then by its text (exact, any case, then contained when
        /// <paramref name="byText"/>); the top layer first (popup, menu, page), then screen order.
        /// </summary>
        public Node Find(string key, Func<Node, bool> filter, bool byText = true)
        {
            var nodes = Nodes.Where(filter).OrderByDescending(n => n.Layer).ToList();
            return nodes.FirstOrDefault(n => n.Name == key || (n.Element as VisualElement)?.AutomationId == key)
                ?? nodes.FirstOrDefault(n => n.Text == key)
                ?? nodes.FirstOrDefault(n => string.Equals(n.Text, key, StringComparison.OrdinalIgnoreCase))
                ?? (byText ? nodes.FirstOrDefault(n => n.Text != null && n.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0) : null);
        }
    }

    internal sealed class ScreenReader
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly MethodInfo _nameOf = typeof(NameScope).GetMethod("NameOf", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        readonly List<string> _dialogs;
        readonly string _loading;
        readonly StringBuilder _sb = new StringBuilder();
        readonly List<Node> _nodes = new List<Node>();
        readonly Dictionary<Element, Func<string>> _itemTaps = new Dictionary<Element, Func<string>>();
        readonly Dictionary<Element, Dictionary<object, string>> _fieldNames = new Dictionary<Element, Dictionary<object, string>>();
        int _layer;
        View _menu;
        bool _bullet;

        public ScreenReader(List<string> dialogs, string loading)
        {
            _dialogs = dialogs;
            _loading = loading;
        }

        /// <summary>On the main thread.</summary>
        public Screen Read()
        {
            var top = AndroidHost.TopActivity;
            if (_loading != null)
                Line(0, "(loading: " + _loading + ")");
            if (top == null)
                Line(0, "(home screen: the app is not running)");
            else if (top != FormsPlatform.Activity || FormsPlatform.Application == null)
                Line(0, "(" + top.GetType().Name + ")");
            else
            {
                var pages = FormsPlatform.VisiblePages();
                var menu = Overlay.OpenMenu();
                _menu = menu;
                if (pages.Count > 0)
                    ReadPages(pages);
                _menu = null;
                if (menu != null)
                {
                    _layer = 1;
                    Line(0, "== menu ==");
                    Read(menu, 1);
                }
                var popup = Overlay.TopPopup();
                if (popup != null)
                {
                    _layer = 2;
                    Line(0, "== popup" + (string.IsNullOrEmpty(popup.Title) ? "" : ": " + popup.Title) + " ==");
                    ReadChildren(popup, 1);
                }
            }
            foreach (var d in _dialogs ?? new List<string>())
                Line(0, "(dialog) " + d);
            return new Screen { Text = _sb.ToString().TrimEnd(), Nodes = _nodes };
        }

        void ReadPages(List<Page> pages)
        {
            foreach (var tabs in pages.OfType<TabbedPage>())
            {
                var line = new StringBuilder("Tabs:");
                foreach (var child in tabs.Children)
                {
                    var title = child.Title ?? child.GetType().Name;
                    line.Append(child == tabs.CurrentPage ? " [*" + title + "*]" : " [" + title + "]");
                    var page = child;
                    Add(child, title, () =>
                    {
                        tabs.CurrentPage = page;
                        return null;
                    });
                }
                Line(0, line.ToString());
            }
            var leaf = pages[pages.Count - 1];
            var name = Enumerable.Reverse(pages).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? leaf.GetType().Name;
            Line(0, "== " + name + " ==");
            foreach (var item in pages.SelectMany(p => p.ToolbarItems).Distinct())
            {
                if (string.IsNullOrEmpty(item.Text) && item.IconImageSource == null)
                    continue;
                var text = !string.IsNullOrEmpty(item.Text) ? item.Text : SourceName(item.IconImageSource);
                Line(1, "[Toolbar " + text + "]");
                var tool = item;
                Add(item, text, () =>
                {
                    if (!tool.IsEnabled)
                        return text + " is not enabled";
                    ((IMenuItemController)tool).Activate();
                    return null;
                });
            }
            if (NavigationPage.GetTitleView(leaf) is View titleView)
                Read(titleView, 1);
            ReadChildren(leaf, 1);
        }

        void ReadChildren(Element element, int depth)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Read(child, depth);
        }

        void Read(Element element, int depth)
        {
            if ((element is VisualElement ve && !ve.IsVisible) || (_menu != null && element == _menu))
                return;
            var name = NameOf(element);
            var label = name != null ? name + ": " : "";
            switch (element)
            {
                case Label l:
                    var text = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                        Shown(l, depth, OneLine(text), OneLine(text));
                    break;
                case Button b:
                    Shown(b, depth, "[Button " + b.Text + (b.IsEnabled ? "" : " (disabled)") + "]", b.Text);
                    break;
                case ImageButton ib:
                    Shown(ib, depth, "[ImageButton " + SourceName(ib.Source) + "]", SourceName(ib.Source));
                    break;
                case InputView input:
                    var kind = input is Editor ? "Editor" : input is SearchBar ? "Search" : "Entry";
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder;
                    var value = string.IsNullOrEmpty(input.Text) ? "(" + placeholder + ")"
                        : (input as Entry)?.IsPassword == true ? new string('*', input.Text.Length) : OneLine(input.Text);
                    Shown(input, depth, "[" + kind + " " + label + value + "]", placeholder);
                    break;
                case Picker picker:
                    var chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(" + picker.Title + ")";
                    Shown(picker, depth, "[Picker " + label + chosen + "]", picker.Title);
                    break;
                case DatePicker dp:
                    Shown(dp, depth, "[Date " + label + dp.Date.ToString("yyyy-MM-dd") + "]", null);
                    break;
                case TimePicker tp:
                    Shown(tp, depth, "[Time " + label + tp.Time.ToString(@"hh\:mm") + "]", null);
                    break;
                case Stepper st:
                    Shown(st, depth, "[Stepper " + label + st.Value + "]", null);
                    break;
                case Switch sw:
                    Shown(sw, depth, "[Switch " + label + (sw.IsToggled ? "on" : "off") + "]", null);
                    break;
                case CheckBox cb:
                    Shown(cb, depth, "[CheckBox " + label + (cb.IsChecked ? "x" : " ") + "]", null);
                    break;
                case RadioButton rb when rb.Content is string s:
                    Shown(rb, depth, "[Radio " + s + (rb.IsChecked ? ": on" : "") + "]", s);
                    break;
                case ActivityIndicator ai:
                    if (ai.IsRunning)
                        Line(depth, "[Busy]");
                    break;
                case WebView web:
                    var src = web.Source is UrlWebViewSource u ? u.Url : web.Source is HtmlWebViewSource ? "html" : "";
                    Shown(web, depth, "[Web " + src + "]", src);
                    break;
                case Image img:
                    if (TapHandler(img) != null)
                        Shown(img, depth, "[Image " + SourceName(img.Source) + "]", SourceName(img.Source));
                    break;
                case ListView list:
                    ReadList(list, depth);
                    break;
                case Xamarin.Forms.CarouselView carousel:
                    // The item at Position: a platform would set CurrentItem from it.
                    var current = carousel.CurrentItem ?? carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position);
                    if (current != null)
                        ReadItem(carousel, current, carousel.ItemTemplate, depth);
                    break;
                case ItemsView items:
                    ReadItems(items, depth);
                    break;
                default:
                    ReadChildren(element, depth);
                    break;
            }
        }

        /// <summary>
        /// Every row is on the screen, so each read tells the list its rows appear (ItemAppearing), as scrolling does.
        /// </summary>
        void ReadList(ListView list, int depth)
        {
            ReadHeader(list.Header, depth);
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < cells.Count; g++)
                {
                    var group = cells.GetGroup(g);
                    if (group.HeaderContent != null)
                        ReadCell(group.HeaderContent, depth, null);
                    for (int i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        list.SendCellAppearing(cell);
                        ReadCell(cell, depth, () => Row(list, cell, () => list.NotifyRowTapped(gi, ii, cell)));
                    }
                }
            }
            else
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    int ii = i;
                    var cell = cells[i];
                    list.SendCellAppearing(cell);
                    ReadCell(cell, depth, () => Row(list, cell, () => list.NotifyRowTapped(ii, cell)));
                }
            }
            ReadHeader(list.Footer, depth);
        }

        static string Row(ListView list, Cell cell, Action tap)
        {
            if (!list.IsEnabled || !cell.IsEnabled)
                return "that row is not enabled";
            tap();
            return null;
        }

        void ReadCell(Cell cell, int depth, Func<string> tap)
        {
            if (tap != null)
                _itemTaps[cell] = tap;
            _bullet = true;
            switch (cell)
            {
                case ViewCell vc when vc.View != null:
                    FormsPlatform.Enable(vc.View);
                    Read(vc.View, depth + 1);
                    break;
                case TextCell tc:
                    Shown(tc, depth + 1, OneLine(tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " / " + tc.Detail)), tc.Text);
                    break;
                case SwitchCell sc:
                    Shown(sc, depth + 1, sc.Text + " [" + (sc.On ? "on" : "off") + "]", sc.Text);
                    break;
                case EntryCell ec:
                    Shown(ec, depth + 1, "[Entry " + ec.Label + ": " + (string.IsNullOrEmpty(ec.Text) ? "(" + ec.Placeholder + ")" : ec.Text) + "]", ec.Label);
                    break;
            }
            _bullet = false;
        }

        void ReadHeader(object header, int depth)
        {
            if (header is View v)
                Read(v, depth);
            else if (header is string s && !string.IsNullOrWhiteSpace(s))
                Line(depth, s);
        }

        void ReadItems(ItemsView items, int depth)
        {
            var structured = items as StructuredItemsView;
            ReadHeader(structured?.Header, depth);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (source.Count == 0)
                ReadHeader(items.EmptyView, depth);
            var grouped = items as GroupableItemsView;
            foreach (var item in source)
            {
                if (grouped != null && grouped.IsGrouped && item is IEnumerable group && !(item is string))
                {
                    if (grouped.GroupHeaderTemplate != null)
                        ReadItem(items, item, grouped.GroupHeaderTemplate, depth, false);
                    foreach (var inner in group)
                        ReadItem(items, inner, items.ItemTemplate, depth);
                }
                else
                {
                    ReadItem(items, item, items.ItemTemplate, depth);
                }
            }
            ReadHeader(structured?.Footer, depth);
        }

        void ReadItem(ItemsView items, object item, DataTemplate template, int depth, bool selectable = true)
        {
            var view = ItemView(items, item, template);
            Func<string> select = null;
            if (selectable && items is SelectableItemsView sel && sel.SelectionMode != SelectionMode.None)
            {
                select = () =>
                {
                    if (!items.IsEnabled)
                        return "that list is not enabled";
                    if (sel.SelectionMode == SelectionMode.Single)
                        sel.SelectedItem = item;
                    else if (sel.SelectedItems.Contains(item))
                        sel.SelectedItems.Remove(item);
                    else
                        sel.SelectedItems.Add(item);
                    return null;
                };
            }
            _bullet = true;
            if (view == null)
            {
                var node = Shown(null, depth + 1, OneLine(item?.ToString() ?? ""), item?.ToString());
                node.Action = select;
            }
            else
            {
                if (select != null)
                    _itemTaps[view] = select;
                FormsPlatform.Enable(view);
                Read(view, depth + 1);
            }
            _bullet = false;
        }

        /// <summary>The view of one item, made from its template with the item as BindingContext, kept while the item is shown.</summary>
        static View ItemView(ItemsView items, object item, DataTemplate template)
        {
            if (template == null || item == null)
                return null;
            var views = _itemViews.GetOrCreateValue(items);
            if (views.TryGetValue(item, out var view))
                return view;
            var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : template;
            var content = chosen?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
                return null;
            view.BindingContext = item;
            view.Parent = items;
            views[item] = view;
            return view;
        }

        Node Shown(Element element, int depth, string line, string text)
        {
            Line(depth, line);
            return Add(element, text, element == null ? null : TapHandler(element));
        }

        Node Add(Element element, string text, Func<string> action)
        {
            var node = new Node { Element = element, Text = text, Name = element == null ? null : NameOf(element), Layer = _layer, Action = action };
            _nodes.Add(node);
            return node;
        }

        void Line(int depth, string text)
        {
            var indent = new string(' ', depth * 2);
            if (_bullet && depth > 0)
            {
                indent = indent.Substring(2) + "- ";
                _bullet = false;
            }
            _sb.Append(indent).Append(text).Append('\n');
        }

        /// <summary>
        /// What a tap on the element does on a phone: the nearest of it and its ancestors that takes taps (a button,
        /// a tap gesture, a switch or check box, a list row or item) handles it. Null when nothing would.
        /// </summary>
        Func<string> TapHandler(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is Cell || _itemTaps.ContainsKey(e))
                {
                    if (e is View v0 && Gesture(v0) is TapGestureRecognizer g0)
                        return () => Tapped(v0, g0);
                    return _itemTaps.TryGetValue(e, out var row) ? row : null;
                }
                if (e is View cell && e.Parent is Grid grid && CoveringButton(grid, cell) is Button over)
                    return TapHandler(over);
                switch (e)
                {
                    case Button b:
                        return () =>
                        {
                            if (!b.IsEnabled)
                                return (b.Text ?? "the button") + " is not enabled";
                            b.SendPressed();
                            b.SendReleased();
                            b.SendClicked();
                            return null;
                        };
                    case ImageButton ib:
                        return () =>
                        {
                            if (!ib.IsEnabled)
                                return "the button is not enabled";
                            ib.SendPressed();
                            ib.SendReleased();
                            ib.SendClicked();
                            return null;
                        };
                    case Switch sw:
                        return () => Toggle(sw, () => sw.IsToggled = !sw.IsToggled);
                    case CheckBox cb:
                        return () => Toggle(cb, () => cb.IsChecked = !cb.IsChecked);
                    case RadioButton rb:
                        return () => Toggle(rb, () => rb.IsChecked = true);
                    case View v when Gesture(v) is TapGestureRecognizer g:
                        return () => Tapped(v, g);
                }
            }
            return null;
        }

        /// <summary>A visible button laid later in the grid over all of the view's cells: on a phone it is on top and takes the tap.</summary>
        static Button CoveringButton(Grid grid, View v)
        {
            bool Covers(BindableObject b) => Grid.GetRow(b) <= Grid.GetRow(v) && Grid.GetRow(v) + Grid.GetRowSpan(v) <= Grid.GetRow(b) + Grid.GetRowSpan(b)
                && Grid.GetColumn(b) <= Grid.GetColumn(v) && Grid.GetColumn(v) + Grid.GetColumnSpan(v) <= Grid.GetColumn(b) + Grid.GetColumnSpan(b);
            return grid.Children.Skip(grid.Children.IndexOf(v) + 1).OfType<Button>().LastOrDefault(b => b.IsVisible && Covers(b));
        }

        static TapGestureRecognizer Gesture(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.NumberOfTapsRequired <= 1);

        static string Tapped(View v, TapGestureRecognizer g)
        {
            if (!v.IsEnabled)
                return "that is not enabled";
            g.SendTapped(v);
            return null;
        }

        static string Toggle(VisualElement e, Action toggle)
        {
            if (!e.IsEnabled)
                return "that is not enabled";
            toggle();
            return null;
        }

        static string OneLine(string text) => (text ?? "").Replace("\r", "").Replace("\n", " ").Trim();

        static string SourceName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource f: return System.IO.Path.GetFileName(f.File);
                case UriImageSource u: return System.IO.Path.GetFileName(u.Uri?.AbsolutePath ?? "");
                case FontImageSource font: return font.Glyph;
                default: return source?.GetType().Name ?? "";
            }
        }

        /// <summary>The element's x:Name: a field of the page (or view) holding it, else its XAML name scope.</summary>
        string NameOf(Element element)
        {
            for (var e = element.Parent; e != null; e = e.Parent)
            {
                if (!_fieldNames.TryGetValue(e, out var names))
                {
                    names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
                    for (var t = e.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                            if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(e) is Element held && !names.ContainsKey(held))
                                names[held] = f.Name;
                    _fieldNames[e] = names;
                }
                if (names.TryGetValue(element, out var field))
                    return field;
                if (NameScope.GetNameScope(e) is NameScope scope && _nameOf?.Invoke(scope, new object[] { element }) is string name)
                    return name;
            }
            return null;
        }
    }
}
