// Stand-in for the phone: starts App as a platform's LoadApplication does and shows the current page
// as plain text, with numbered controls that typed commands act on.
using System.Collections;
using System.Globalization;
using System.Text;
using LorlaLia.Prism;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace LorlaLia.PhoneHost
{
    public class Host
    {
        private readonly List<object> _controls = new List<object>();
        private readonly List<object> _dialogs = new List<object>();

        public Host()
        {
            MainLoop = new MainLoop(ex => Crash(ex));
        }

        public MainLoop MainLoop { get; }

        public List<string> Crashes { get; } = new List<string>();

        public event Action<string> Output;

        /// <summary>
        /// Sets up the platform and creates App; --page, --code and --source act as the tap on a
        /// notification does.
        /// </summary>
        public static Host Start(string[] args)
        {
            var host = new Host();
            host.MainLoop.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(host.MainLoop);
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                // Alerts and action sheets raised by pages are queued here instead of being shown
                // as native dialogs, as a phone's platform would show them. They appear as lines
                // at the end of the rendered screen, and the page's awaiting task completes only
                // when the answer command sets a result.
                MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (_, alert) => host._dialogs.Add(alert));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(host, Page.ActionSheetSignalName, (_, sheet) => host._dialogs.Add(sheet));
                App.ShallNavigate = false;
                App.PageName = null;
                for (int i = 0; i + 1 < args.Length; i += 2)
                {
                    switch (args[i])
                    {
                        case "--page": App.ShallNavigate = true; App.PageName = args[i + 1]; break;
                        case "--code": App.AlertCode = args[i + 1]; break;
                        case "--source": App.AlertSource = int.Parse(args[i + 1]); break;
                    }
                }
                Application.Current = null;
                var app = new App();
                app.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null)
                    {
                        app.MainPage.IsPlatformEnabled = true;
                    }
                };
                if (app.MainPage != null)
                {
                    app.MainPage.IsPlatformEnabled = true;
                }
                Application.Current = app;
                app.SendStart();
                return true;
            });
            return host;
        }

        private void Crash(Exception ex)
        {
            while (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            string text = $"¡La app falló! {ex.GetType().Name}: {ex.Message}";
            Crashes.Add(text + Environment.NewLine + ex.StackTrace);
            Output?.Invoke(text + Environment.NewLine + ex.StackTrace);
        }

        /// <summary>
        /// Runs one typed command on the main thread and returns what it answers, if anything.
        /// </summary>
        public string Send(string line) => MainLoop.Invoke(() =>
        {
            try
            {
                return Execute(line.Trim());
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidOperationException || ex is FormatException)
            {
                return "No se pudo: " + ex.Message;
            }
        });

        public string Screen() => MainLoop.Invoke(Render);

        /// <summary>
        /// Waits until the screen shows the text, 20 seconds at most.
        /// </summary>
        public bool WaitFor(string text, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (Screen().Contains(text))
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        #region Commands

        private string Execute(string line)
        {
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0] : string.Empty;
            string rest = parts.Length > 1 ? parts[1] : string.Empty;
            string[] pair = rest.Split(' ', 2);
            switch (verb)
            {
                case "tap": Tap(Find(rest)); break;
                case "type": Type(Enabled(Find(pair[0])), pair.Length > 1 ? pair[1] : string.Empty); break;
                case "pick":
                    var picker = (Picker)Enabled(Find(pair[0]));
                    int index = picker.Items.IndexOf(pair.Length > 1 ? pair[1] : string.Empty);
                    picker.SelectedIndex = index >= 0 ? index : throw new ArgumentException("No existe esa opción.");
                    break;
                case "toggle":
                    object control = Enabled(Find(rest));
                    if (control is Switch switchControl) switchControl.IsToggled = !switchControl.IsToggled;
                    else ((CheckBox)control).IsChecked = !((CheckBox)control).IsChecked;
                    break;
                case "pull": ((IListViewController)Visible<ListView>().First(l => l.IsPullToRefreshEnabled)).SendRefreshing(); break;
                case "back":
                    NavigationPage navigation = CurrentNavigationPage();
                    // The back command pops the navigation stack directly and never calls
                    // SendBackButtonPressed, so a page's OnBackButtonPressed override does not run
                    // as it would for the Android back button. At the root of the stack this
                    // command does nothing, whereas Android's back button would close the app.
                    if (navigation != null && navigation.StackDepth > 1) navigation.PopAsync(false);
                    break;
                case "menu": ((MasterDetailPage)Application.Current.MainPage).IsPresented = true; break;
                case "tab":
                    TabbedPage tabbed = Visible<TabbedPage>().Last();
                    tabbed.CurrentPage = int.TryParse(rest, out int tab) ? tabbed.Children[tab - 1] : tabbed.Children.First(c => c.Title == rest);
                    break;
                case "resume": Application.Current.SendResume(); break;
                case "answer": Answer(rest); break;
                case "":
                case "show": break;
                default: return "Comandos: tap, type, pick, toggle, pull, back, menu, tab, resume, answer, wait, quit.";
            }
            return null;
        }

        private object Find(string key)
        {
            if (int.TryParse(key, out int number) && number >= 1 && number <= _controls.Count)
            {
                return _controls[number - 1];
            }
            Render();
            return _controls.FirstOrDefault(c => Describe(c).Contains(key, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException($"No hay nada que se llame \"{key}\".");
        }

        /// <summary>
        /// A control whose IsEnabled is false takes no input, as on a phone.
        /// </summary>
        private static object Enabled(object control) =>
            control is VisualElement { IsEnabled: false } ? throw new InvalidOperationException("Ese control está desactivado.") : control;

        private static void Tap(object control)
        {
            switch (control)
            {
                case Button button: button.SendClicked(); break;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                // A tap on a pin goes straight to its info-window click. It skips the marker click
                // and the info window that a phone shows first, so only InfoWindowClicked handlers
                // run and MarkerClicked handlers never do.
                case Pin pin: pin.SendInfoWindowClick(); break;
                case (ListView list, ViewCell cell, int index):
                    View tappable = Descendants(cell.View).OfType<View>().FirstOrDefault(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
                    if (tappable != null) Tap(tappable);
                    else list.NotifyRowTapped(index, cell);
                    break;
                case View view: view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view); break;
                default: throw new ArgumentException("Eso no se puede tocar.");
            }
        }

        private static void Type(object control, string text)
        {
            switch (control)
            {
                case DatePicker datePicker: datePicker.Date = DateTime.ParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture); break;
                case InputView input: input.Text = text; break;
                default: throw new ArgumentException("Ahí no se puede escribir.");
            }
        }

        private void Answer(string button)
        {
            object dialog = _dialogs.FirstOrDefault() ?? throw new InvalidOperationException("No hay ninguna alerta abierta.");
            if (dialog is AlertArguments alert)
            {
                if (button != alert.Accept && button != alert.Cancel) throw new ArgumentException("La alerta no tiene ese botón.");
                _dialogs.Remove(dialog);
                alert.SetResult(button == alert.Accept);
            }
            else
            {
                var sheet = (ActionSheetArguments)dialog;
                if (button != sheet.Cancel && !sheet.Buttons.Contains(button)) throw new ArgumentException("La lista no tiene esa opción.");
                _dialogs.Remove(dialog);
                sheet.SetResult(button);
            }
        }

        #endregion

        #region Rendering

        private static NavigationPage CurrentNavigationPage()
        {
            Page page = Application.Current.MainPage;
            return (page as MasterDetailPage)?.Detail as NavigationPage ?? page as NavigationPage;
        }

        /// <summary>
        /// The page a container page shows now: the menu or detail, the top of the stack, the
        /// current tab; null for a content page.
        /// </summary>
        private static Page Shown(Page page) => page is MasterDetailPage m ? (m.IsPresented ? m.Master : m.Detail)
            : page is NavigationPage n ? n.CurrentPage
            : page is TabbedPage t ? t.CurrentPage
            : null;

        private IEnumerable<T> Visible<T>()
        {
            var pages = new List<object>();
            Page page = Application.Current.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = Shown(page);
            }
            return pages.Concat(Descendants(pages.OfType<ContentPage>().LastOrDefault()?.Content)).OfType<T>();
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            if (element == null || (element is VisualElement visual && !visual.IsVisible))
            {
                yield break;
            }
            yield return element;
            foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
            {
                foreach (Element descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        private string Render()
        {
            _controls.Clear();
            var text = new StringBuilder();
            Page page = Application.Current?.MainPage;
            var toolbar = new List<ToolbarItem>();
            string title = null;
            string tabbedTitle = null;
            while (page != null && !(page is ContentPage))
            {
                toolbar.AddRange(page.ToolbarItems);
                title = string.IsNullOrEmpty(page.Title) ? title : page.Title;
                if (page is TabbedPage tabbed)
                {
                    tabbedTitle = tabbed.Title;
                    text.AppendLine("Pestañas: " + string.Join(" | ", tabbed.Children.Select((c, i) =>
                        $"{i + 1}. {c.Title ?? c.GetType().Name}{(c == tabbed.CurrentPage ? " (*)" : string.Empty)}")));
                }
                page = Shown(page);
            }
            if (page == null)
            {
                return "(sin página)";
            }
            toolbar.AddRange(page.ToolbarItems);
            var header = new StringBuilder($"=== {tabbedTitle ?? page.Title ?? title} ===");
            foreach (ToolbarItem item in toolbar)
            {
                header.Append($"  [{Number(item)}] <{item.Text ?? item.IconImageSource?.ToString()}>");
            }
            text.Insert(0, header + Environment.NewLine);
            RenderView(((ContentPage)page).Content, text, 0);
            foreach (object dialog in _dialogs)
            {
                text.AppendLine(dialog is AlertArguments alert
                    ? $"*** ALERTA: {alert.Title}: {alert.Message} {string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]"))}"
                    : $"*** ELIGE: {((ActionSheetArguments)dialog).Title}: {string.Join(" ", ((ActionSheetArguments)dialog).Buttons.Select(b => $"[{b}]"))} [{((ActionSheetArguments)dialog).Cancel}]");
            }
            return text.ToString();
        }

        private int Number(object control)
        {
            _controls.Add(control);
            return _controls.Count;
        }

        private string Mark(VisualElement control) => $"[{Number(control)}]{(control.IsEnabled ? string.Empty : " (desactivado)")}";

        private void RenderView(View view, StringBuilder text, int depth)
        {
            if (view == null || !view.IsVisible)
            {
                return;
            }
            string indent = new string(' ', depth * 2);
            if (view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                string content = view is Label tapLabel ? tapLabel.Text : view is Image tapImage ? $"imagen {tapImage.Source}" : "tocar";
                text.AppendLine($"{indent}[{Number(view)}] ({content})");
            }
            switch (view)
            {
                case Label label when !view.GestureRecognizers.Any():
                    string labelText = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(labelText)) text.AppendLine(indent + labelText);
                    break;
                case Button button:
                    text.AppendLine($"{indent}[{Number(button)}] [ {button.Text} ]");
                    break;
                case Entry entry:
                    text.AppendLine($"{indent}{Mark(entry)} {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                    break;
                case Editor editor:
                    text.AppendLine($"{indent}{Mark(editor)} {editor.Placeholder}: {editor.Text}");
                    break;
                case Switch switchControl:
                    text.AppendLine($"{indent}{Mark(switchControl)} interruptor: {(switchControl.IsToggled ? "sí" : "no")}");
                    break;
                case CheckBox checkBox:
                    text.AppendLine($"{indent}{Mark(checkBox)} [{(checkBox.IsChecked ? "x" : " ")}]");
                    break;
                case Picker picker:
                    text.AppendLine($"{indent}{Mark(picker)} {picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "-")} ({string.Join(", ", picker.Items)})");
                    break;
                case DatePicker datePicker:
                    text.AppendLine($"{indent}{Mark(datePicker)} fecha: {datePicker.Date:dd/MM/yyyy}");
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning) text.AppendLine(indent + "(... ocupado ...)");
                    break;
                case Map map:
                    foreach (Pin pin in map.Pins)
                    {
                        text.AppendLine($"{indent}[{Number(pin)}] pin: {pin.Label} - {pin.Address}");
                    }
                    break;
                case ListView list:
                    if (list.IsPullToRefreshEnabled && list.IsRefreshing) text.AppendLine(indent + "(... actualizando ...)");
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        text.AppendLine($"{indent}[{Number((list, cells[i], i))}] fila {i + 1}:");
                        RenderView((cells[i] as ViewCell)?.View, text, depth + 1);
                    }
                    break;
                case ItemsView items:
                    foreach (object item in items.ItemsSource ?? new object[0])
                    {
                        var itemView = (View)items.ItemTemplate.CreateContent();
                        itemView.BindingContext = item;
                        RenderView(itemView, text, depth + 1);
                    }
                    break;
                case Layout layout:
                    foreach (View child in ((IElementController)layout).LogicalChildren.OfType<View>())
                    {
                        RenderView(child, text, depth);
                    }
                    break;
            }
        }

        private static string Describe(object control) => control switch
        {
            Button button => button.Text,
            ToolbarItem item => item.Text ?? item.IconImageSource?.ToString(),
            Pin pin => pin.Label,
            Label label => label.Text,
            Image image => image.Source?.ToString(),
            (ListView _, ViewCell cell, int _) => string.Join(" ", Descendants(cell.View).OfType<Label>().Select(l => l.Text)),
            Entry entry => entry.Placeholder,
            Editor editor => editor.Placeholder,
            Picker picker => picker.Title,
            _ => string.Empty
        } ?? string.Empty;

        #endregion
    }
}
