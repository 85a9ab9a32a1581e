// Phone stand-in: the screen (what a person sees of the current page, alerts on top) and the finger (tap, type, back).
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ExtendedSwitch = App.Platform.Controls.ExtendedSwitch;

namespace Phone
{
    public static class Screen
    {
        class Item
        {
            public Element Element;
            public int Depth;
            public string Text, Name;
            public bool Bullet;
        }

        class Dialog
        {
            public string Kind, Title, Message, Cancel, Input;
            public string[] Buttons;
            public PromptArguments Prompt;
            public Action<string> Answer;
        }

        static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> Rows = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly ConditionalWeakTable<View, object> RowItem = new ConditionalWeakTable<View, object>();
        static readonly ConditionalWeakTable<object, object> Watched = new ConditionalWeakTable<object, object>();
        static List<Page> _shown = new List<Page>();

        static Page Root => Application.Current?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;

        // Catches Page.DisplayAlert / DisplayActionSheet / DisplayPromptAsync, which Xamarin.Forms hands to the platform.
        public static void Attach()
        {
            MainLoop.WaitingForUser = () => Dialogs.Count > 0;
            MessagingCenter.Subscribe<Page, AlertArguments>(Dialogs, "Xamarin.SendAlert", (p, a) => Dialogs.Add(new Dialog
                { Kind = "ALERT", Title = a.Title, Message = a.Message, Buttons = new[] { a.Cancel, a.Accept }, Cancel = a.Cancel, Answer = b => a.SetResult(b != null && b == a.Accept) }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Dialogs, "Xamarin.ShowActionSheet", (p, a) => Dialogs.Add(new Dialog
                { Kind = "SHEET", Title = a.Title, Buttons = new[] { a.Destruction }.Concat(a.Buttons).Append(a.Cancel).ToArray(), Cancel = a.Cancel, Answer = a.SetResult }));
            MessagingCenter.Subscribe<Page, PromptArguments>(Dialogs, "Xamarin.SendPrompt", (p, a) =>
            {
                var d = new Dialog { Kind = "PROMPT", Title = a.Title, Message = a.Message, Buttons = new[] { a.Cancel, a.Accept }, Prompt = a, Input = a.InitialValue ?? "" };
                d.Answer = b => a.SetResult(b != null && b == a.Accept ? d.Input : null);
                Dialogs.Add(d);
            });
        }

        static IEnumerable<Page> Path(Page page, bool all)
        {
            for (var p = page; p != null; )
            {
                yield return p;
                if (p is FlyoutPage f)
                {
                    if (all)
                        foreach (var q in Path(f.Flyout, true))
                            yield return q;
                    p = f.IsPresented && !all ? f.Flyout : f.Detail;
                }
                else
                    p = (p as IPageContainer<Page>)?.CurrentPage;
            }
        }

        // What the renderer does as pages come and go: Appearing/Disappearing, and the page is on a platform.
        public static bool Sync()
        {
            if (Application.Current?.MainPage is Page main && main.Width < 0)
                main.Layout(new Rectangle(Point.Zero, Xamarin.Forms.Device.Info.ScaledScreenSize));
            var now = Path(Root, true).ToList();
            if (now.SequenceEqual(_shown))
                return false;
            foreach (var p in Enumerable.Reverse(_shown).Except(now))
                p.SendDisappearing();
            _shown = now;
            foreach (var p in now)
            {
                p.IsPlatformEnabled = true;
                p.SendAppearing();
            }
            return true;
        }

        static (List<Item> Bar, List<Item> Body, Page Page) Current()
        {
            var path = Path(Root, false).ToList();
            var bar = path.SelectMany(p => p.ToolbarItems).Select(t => new Item { Element = t, Text = $"[{t.Text}]", Name = t.Text }).ToList();
            var body = path.Count == 0 ? new List<Item>() : Walk(path.Last());
            var min = body.Count == 0 ? 0 : body.Min(i => i.Depth);
            body.ForEach(i => i.Depth -= min);
            return (bar, body, path.LastOrDefault());
        }

        public static string Print()
        {
            var sb = new StringBuilder();
            foreach (var uri in PlatformServices.Opened)
                sb.AppendLine("opened: " + uri);
            PlatformServices.Opened.Clear();
            foreach (var sound in PhoneSoundPlayer.Played)
                sb.AppendLine("sound: " + sound);
            PhoneSoundPlayer.Played.Clear();
            if (Dialogs.LastOrDefault() is Dialog d)
            {
                sb.AppendLine($"{d.Kind} {d.Title}".TrimEnd());
                if (!string.IsNullOrEmpty(d.Message))
                    sb.AppendLine("  " + Flat(d.Message));
                if (d.Prompt != null)
                    sb.AppendLine($"  [{d.Prompt.Placeholder}: {d.Input}]");
                sb.AppendLine("  " + string.Join(" ", d.Buttons.Where(b => b != null).Select(b => $"[{b}]")));
            }
            var (bar, body, page) = Current();
            sb.AppendLine(page == null ? "== (no page)" : $"== {page.Title}".TrimEnd());
            if (bar.Count > 0)
                sb.AppendLine("toolbar: " + string.Join(" ", bar.Select(i => i.Text)));
            foreach (var i in body)
                sb.AppendLine((new string(' ', 2 * i.Depth) + (i.Bullet ? "- " : "") + i.Text).TrimEnd());
            return sb.AppendLine("--").ToString();
        }

        static string Flat(string text) => text?.Trim().Replace("\r", "").Replace("\n", " / ");

        static List<Item> One(Element e, string text, string name = null) => new List<Item> { new Item { Element = e, Text = text, Name = name } };

        static List<Item> Walk(Element e)
        {
            if (e is Picker picker && !Hooked.TryGetValue(picker, out _))
                Hook(picker);
            if (e is VisualElement v && (!v.IsVisible || v.Opacity <= 0))
                return new List<Item>();
            switch (e)
            {
                case Label l:
                    var text = Flat(l.Text ?? l.FormattedText?.ToString());
                    return string.IsNullOrEmpty(text) ? new List<Item>() : One(l, text, text);
                case Button b when string.IsNullOrEmpty(b.Text) && ((b.ImageSource as FileImageSource)?.File ?? App.Platform.AppLayout.GetBackgroundImage(b) ?? b.StyleClass?.FirstOrDefault()) is string icon:
                    return One(b, $"[icon {icon}]", icon);
                case Button b:
                    var caption = Flat(b.Text);
                    return string.IsNullOrEmpty(caption) ? new List<Item>() : One(b, $"[{caption}]" + (b.IsEnabled ? "" : " (disabled)"), caption);
                case Image or ImageButton when Icon((View)e) is string icon:
                    return One(e, $"[icon {icon}]", icon);
                case InputView i:
                    var shown = Flat(i is Entry { IsPassword: true } ? new string('*', i.Text?.Length ?? 0) : i.Text);
                    return One(i, $"[{Placeholder(i)}: {shown}]");
                case Switch s:
                    return One(s, s.IsToggled ? "(on)" : "(off)");
                case Picker p:
                    return One(p, $"<{p.Title}: {(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "")}>");
                case App.Platform.Controls.EmbeddedTimePicker t:
                    return One(t, $"<{t.Time:hh\\:mm}>");
                case App.Platform.Controls.SkQrCodeImage q:
                    return One(q, $"[qr {q.QrCodeContent}]");
                case ActivityIndicator a:
                    return a.IsRunning ? One(a, "(busy)") : new List<Item>();
                case App.Platform.Pages.Documents.PdfJsWebView d:
                    return One(d, "document: " + (File.Exists(d.Uri) ? System.IO.Path.GetFileName(d.Uri) : "(none)"));
                case App.Platform.Controls.VideoView vv:
                    var video = "video: " + ((vv.Playback as PhoneVideo)?.Url ?? "(stopped)");
                    return One(vv, video, video);
                case WebView w:
                    return One(w, "web: " + (w.Source is UrlWebViewSource u ? u.Url : "(html)") + Cookies(w));
                case ListView lv:
                    var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    return Group(new[] { lv.Header as View }, Enumerable.Range(0, cells.Count).Select(n => Row(cells[n])), new[] { lv.Footer as View });
                case ItemsView iv:
                    return Group(new[] { (iv as StructuredItemsView)?.Header as View }, ItemRows(iv), new[] { (iv as StructuredItemsView)?.Footer as View });
                case View t when t.GetType().GetProperty("IsToggled")?.GetValue(t) is bool on:
                    return One(t, on ? "(on)" : "(off)", on ? "(on)" : "(off)");
                case Layout or Page:
                    var children = ((IElementController)e).LogicalChildren.OfType<View>();
                    var inside = Group(e is Grid ? children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn) : children);
                    // A tappable area that shows only a picture (a photo to change) is a tappable picture too.
                    return inside.Count == 0 && e is View { IsEnabled: true } area && children.OfType<Image>().Any() && Icon(area) is string name ? One(e, $"[icon {name}]", name) : inside;
            }
            return new List<Item>();
        }

        // A picker asked for focus opens its list as a dialog; choosing an item selects it and ends the focus.
        static readonly ConditionalWeakTable<Picker, object> Hooked = new ConditionalWeakTable<Picker, object>();

        static void Hook(Picker p)
        {
            Hooked.Add(p, p);
            p.FocusChangeRequested += (s, a) =>
            {
                if (!a.Focus)
                    return;
                a.Result = true;
                p.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                Dialogs.Add(new Dialog { Kind = "PICKER", Title = p.Title, Buttons = p.Items.Append("Cancel").ToArray(), Cancel = "Cancel", Answer = b =>
                {
                    if (p.Items.IndexOf(b) is var n && n >= 0)
                        p.SelectedIndex = n;
                    p.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                } });
            };
        }

        // A tappable picture is named by its file, else by its style class.
        static string Icon(View v) => v is ImageButton || v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()
            ? ((v as Image)?.Source ?? (v as ImageButton)?.Source) is FileImageSource f ? f.File : v.StyleClass?.FirstOrDefault()
            : null;

        // The cookies the web view sends with its pages (on Android a CookieWebView's list goes to the cookie store).
        static string Cookies(WebView w) => ((w as App.Platform.Controls.CookieWebView)?.CustomCookies ?? w.Cookies?.GetAllCookies().ToList()) is { Count: > 0 } c
            ? " cookies: " + string.Join("; ", c.Select(k => $"{k.Name}={Uri.UnescapeDataString(k.Value)}")) : "";

        static string Placeholder(InputView i) => i switch { Entry x => x.Placeholder, Editor x => x.Placeholder, SearchBar x => x.Placeholder, _ => null };

        // Children one level deeper when there are several of them; page level is brought back to 0 in Current().
        static List<Item> Group(IEnumerable<View> children) => Group(children.Where(c => c != null).Select(Walk));

        static List<Item> Group(IEnumerable<View> header, IEnumerable<List<Item>> rows, IEnumerable<View> footer) =>
            Group(header.Where(c => c != null).Select(Walk).Append(rows.SelectMany(r => r).ToList()).Concat(footer.Where(c => c != null).Select(Walk)));

        static List<Item> Group(IEnumerable<List<Item>> parts)
        {
            var list = parts.Where(p => p.Count > 0).ToList();
            var items = list.SelectMany(p => p).ToList();
            if (list.Count > 1)
                items.ForEach(i => i.Depth++);
            return items;
        }

        static List<Item> Row(Cell cell)
        {
            if (cell is ViewCell vc)
                return Row(Walk(vc.View), cell);
            var tc = cell as TextCell;
            return Row(new[] { tc?.Text, tc?.Detail }.Where(t => !string.IsNullOrEmpty(t)).Select(t => new Item { Element = cell, Text = Flat(t), Name = Flat(t) }).ToList(), cell);
        }

        // A list row: its first line gets "- ", the rest sit beneath it.
        static List<Item> Row(List<Item> content, Element row)
        {
            if (content.Count == 0)
                content.Add(new Item { Element = row, Text = "" });
            var min = content.Min(i => i.Depth);
            content.ForEach(i => i.Depth = i.Depth - min + 1);
            content[0].Depth = 0;
            content[0].Bullet = true;
            return content;
        }

        // CollectionView / CarouselView rows, made from the ItemTemplate (or its selector) and bound to the item; kept while the item stays.
        static IEnumerable<List<Item>> ItemRows(ItemsView iv)
        {
            var items = iv.ItemsSource?.Cast<object>().Where(x => x != null).ToList() ?? new List<object>();
            if (items.Count == 0)
            {
                yield return iv.EmptyView is View ev ? Walk(ev) : iv.EmptyView is string es ? One(iv, es) : new List<Item>();
                yield break;
            }
            var old = Rows.GetValue(iv, _ => new Dictionary<object, View>());
            // A replaced item gets a fresh view from its template, as a real list does.
            if (iv.ItemsSource is System.Collections.Specialized.INotifyCollectionChanged source && !Watched.TryGetValue(source, out _))
            {
                Watched.Add(source, iv);
                source.CollectionChanged += (_, e) =>
                {
                    if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace && Rows.TryGetValue(iv, out var rows))
                        foreach (var o in e.OldItems)
                            rows.Remove(o);
                };
            }
            var now = new Dictionary<object, View>();
            foreach (var item in items)
            {
                if (!now.TryGetValue(item, out var view) && !old.TryGetValue(item, out view))
                {
                    var template = iv.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, iv) : iv.ItemTemplate;
                    var content = template?.CreateContent();
                    view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item.ToString() };
                    view.BindingContext = item;
                    view.Parent = iv;
                    RowItem.AddOrUpdate(view, item);
                }
                now[item] = view;
                yield return Row(Walk(view), view);
            }
            Rows.AddOrUpdate(iv, now);
        }

        static T Match<T>(IEnumerable<T> all, string text, Func<T, string> name) where T : class
        {
            var list = all.Where(x => name(x) != null).ToList();
            return list.FirstOrDefault(x => name(x) == text) ?? list.FirstOrDefault(x => string.Equals(name(x), text, StringComparison.OrdinalIgnoreCase))
                ?? list.FirstOrDefault(x => name(x).Contains(text, StringComparison.OrdinalIgnoreCase));
        }

        static Element Popup(Element e) => e == null || e is App.Platform.Popups.BasePopup ? e : Popup(e.Parent);

        // A touch where TEXT is shown: the innermost button, tap gesture or list row around it gets it; a label before a switch toggles it.
        public static string Tap(string text)
        {
            if (Dialogs.LastOrDefault() is Dialog d)
            {
                var button = Match(d.Buttons, text, b => b);
                if (button == null)
                    return $"no \"{text}\" in the {d.Kind.ToLowerInvariant()}";
                Dialogs.Remove(d);
                d.Answer(button);
                return null;
            }
            var (bar, body, _) = Current();
            // An open popup covers the page: only what it shows can be touched.
            var popup = body.Select(i => Popup(i.Element)).LastOrDefault(p => p != null);
            var hit = Match(popup == null ? bar.Concat(body) : body.Where(i => Popup(i.Element) == popup), text, i => i.Name);
            if (hit == null)
                return $"no \"{text}\" on the screen";
            if (hit.Element is ToolbarItem ti)
            {
                ((IMenuItemController)ti).Activate();
                return null;
            }
            var next = body.IndexOf(hit) + 1;
            // On a device, tapping a label does nothing to the switch beside it; this stub toggles
            // the next switch, or taps the enabled ExtendedSwitch, so that the label's text can
            // name the switch.
            if (hit.Element is Label && next < body.Count && body[next].Element is Switch or ExtendedSwitch { IsEnabled: true })
            {
                if (body[next].Element is Switch sw)
                    sw.IsToggled = !sw.IsToggled;
                else
                    ((View)body[next].Element).GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped((View)body[next].Element);
                return null;
            }
            for (var x = hit.Element; x != null && !(x is Page); x = x.Parent)
            {
                if (x is Button { InputTransparent: false } b)
                {
                    if (!b.IsEnabled)
                        return $"\"{text}\" is disabled";
                    b.SendClicked();
                    return null;
                }
                if (x is ImageButton ib)
                {
                    ((IButtonController)ib).SendClicked();
                    return null;
                }
                if (x is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(v);
                    return null;
                }
                if (x is Cell c && c.Parent is ListView lv)
                {
                    lv.NotifyRowTapped(((ITemplatedItemsView<Cell>)lv).TemplatedItems.GetGlobalIndexOfItem(c.BindingContext), c);
                    return null;
                }
                if (x is View row && x.Parent is SelectableItemsView s && s.SelectionMode != SelectionMode.None && RowItem.TryGetValue(row, out var item))
                {
                    if (s.SelectionMode == SelectionMode.Single)
                        s.SelectedItem = item;
                    else if (!s.SelectedItems.Remove(item))
                        s.SelectedItems.Add(item);
                    return null;
                }
            }
            return $"nothing to tap at \"{text}\"";
        }

        // `type FIELD TEXT`: FIELD is an entry's, editor's or search bar's placeholder, a picker's title, or the label just before it.
        public static string Type(string rest)
        {
            if (Dialogs.LastOrDefault() is Dialog d)
            {
                if (d.Prompt == null)
                    return $"no field in the {d.Kind.ToLowerInvariant()}";
                var ph = d.Prompt.Placeholder;
                d.Input = !string.IsNullOrEmpty(ph) && rest.StartsWith(ph + " ", StringComparison.OrdinalIgnoreCase) ? rest.Substring(ph.Length + 1) : rest;
                return null;
            }
            var body = Current().Body;
            var fields = body.Select((item, n) => (item, n)).Where(f => f.item.Element is InputView || f.item.Element is Picker || f.item.Element is App.Platform.Controls.EmbeddedTimePicker)
                .SelectMany(f => new[] { f.item.Element is Picker p ? p.Title : Placeholder(f.item.Element as InputView), f.n > 0 && body[f.n - 1].Element is Label ? body[f.n - 1].Name : null }
                    .Where(name => !string.IsNullOrEmpty(name) && (rest.Length == name.Length || rest.Length > name.Length && rest[name.Length] == ' ') && rest.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                    .Select(name => (Name: name, Field: (VisualElement)f.item.Element)))
                .OrderByDescending(f => f.Name.Length).ToList();
            if (fields.Count == 0)
                return $"no field for \"{rest}\"";
            var (field, view) = fields[0];
            var text = rest.Length > field.Length ? rest.Substring(field.Length + 1) : "";
            if (!view.IsEnabled || view is InputView { IsReadOnly: true })
                return $"\"{field}\" can't be typed in";
            if (view is Picker picker && !picker.Items.Contains(text))
                return $"no \"{text}\" in \"{field}\"";
            if (view is App.Platform.Controls.EmbeddedTimePicker && !TimeSpan.TryParse(text, out _))
                return $"not a time: {text}";
            view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            if (view is Picker pk)
                pk.SelectedIndex = pk.Items.IndexOf(text);
            else if (view is App.Platform.Controls.EmbeddedTimePicker tp)
                tp.Time = TimeSpan.Parse(text);
            else if (view is InputView input)
            {
                // The whole text is set in one step, so TextChanged is raised at most once, not
                // once per character as with a device keyboard; a search bar also has its search
                // button pressed after every typing, which on a device happens only when the
                // person presses it.
                input.Text = text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
                (input as SearchBar)?.OnSearchButtonPressed();
            }
            view.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            return null;
        }

        // `swipe left|right`: the carousel on the screen moves to its next or previous item.
        public static string Swipe(string way)
        {
            foreach (var item in Current().Body)
                for (var e = item.Element; e != null; e = e.Parent)
                    if (e is CarouselView c)
                    {
                        var n = c.Position + (way == "left" ? 1 : -1);
                        if (n >= 0 && n < (c.ItemsSource?.Cast<object>().Count() ?? 0))
                            c.Position = n;
                        return null;
                    }
            return "nothing to swipe";
        }

        // The phone's back key: closes an open alert, else goes to the top page (pops a modal or a page, as the app decides).
        public static string Back()
        {
            if (Dialogs.LastOrDefault() is Dialog d)
            {
                Dialogs.Remove(d);
                d.Answer(d.Cancel);
                return null;
            }
            // When SendBackButtonPressed returns false, the Android host would go on to its own
            // back handling and leave the app; this stub only reports that and keeps the app
            // running.
            return Root?.SendBackButtonPressed() == true ? null : "back leaves the app";
        }
    }
}
