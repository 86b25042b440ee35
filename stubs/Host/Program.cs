// Stand-in for the phone: starts the app's App class on a main thread, prints each page that shows, and acts
// on lines read from standard input as a finger would (see the README for the commands).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Core.DeviceInfo;
using Core.Location;
using Core.Media;
using Core.Notification;
using Core.Toasts;
using Core.Util;
using EZCompress1.Plugin.Abstractions;
using Plugin.Connectivity;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class AppHost
    {
        private static readonly string[] ItemNames = { "Name", "TokenName", "DisplayName", "CustomerName" };
        private MainLoop mainLoop;
        private Application app;
        private Page shownPage;
        private string shownTitle;

        public void Start()
        {
            mainLoop = new MainLoop(ShowTopPage);
            mainLoop.Run(() =>
            {
                var platform = string.Equals(Environment.GetEnvironmentVariable("DEVICE_PLATFORM"), "iOS", StringComparison.OrdinalIgnoreCase)
                    ? Device.iOS : Device.Android;
                Device.PlatformServices = new HostPlatformServices(mainLoop, platform);
                Device.Info = new HostDeviceInfo();
                System.Net.Http.HttpClient.DefaultProxy = new DeviceNetwork();
                System.Net.WebRequest.DefaultWebProxy = System.Net.Http.HttpClient.DefaultProxy;
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new HostSystemResources());
                DependencyService.RegisterSingleton<IAppLifecycle>(new HostAppLifecycle());
                DependencyService.RegisterSingleton<IPhotoPicker>(new HostPhotoPicker());
                DependencyService.RegisterSingleton<IDeviceLocationSettings>(new HostDeviceLocationSettings());
                DependencyService.RegisterSingleton<IAlertService>(new HostAlertService());
                DependencyService.RegisterSingleton<INativeCultureInfoProvider>(new HostNativeCultureInfoProvider());
                DependencyService.RegisterSingleton<IToast>(new HostToast());
                DependencyService.RegisterSingleton<IEZCompress1>(new HostImageCompressor());
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => Answer(alert));

                app = new MobileAlert.App();
                app.SendStart();
            });
        }

        /// <summary>Runs one command line; false when the host should end.</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0];
            var argument = parts.Length > 1 ? parts[1] : null;
            switch (verb)
            {
                case "":
                    return true;
                case "quit":
                    return false;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(argument ?? "1", CultureInfo.InvariantCulture)));
                    return true;
                case "offline":
                case "online":
                    Environment.SetEnvironmentVariable("DEVICE_OFFLINE", verb == "offline" ? "1" : null);
                    mainLoop.Run(() => ((EnvironmentConnectivity)CrossConnectivity.Current).Refresh());
                    return true;
            }

            mainLoop.Run(() =>
            {
                switch (verb)
                {
                    case "tap": Tap(argument); break;
                    case "type": Type(argument); break;
                    case "select": Select(argument); break;
                    case "drag": Drag(argument); break;
                    case "back": app.MainPage?.SendBackButtonPressed(); break;
                    case "sleep": app.SendSleep(); break;
                    case "resume": app.SendResume(); break;
                    default: Console.WriteLine("UNKNOWN " + line); break;
                }
            });
            return true;
        }

        private static void Answer(AlertArguments alert)
        {
            // Every alert is answered at once, with no dialog shown and no wait for a user as on a
            // phone.
            var accept = alert.Accept != null &&
                         !string.Equals(Environment.GetEnvironmentVariable("DEVICE_ALERT_ANSWER"), "cancel", StringComparison.OrdinalIgnoreCase);
            Console.WriteLine($"ALERT {alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}] -> {(accept ? alert.Accept : alert.Cancel)}");
            alert.SetResult(accept);
        }

        private Page TopPage => app?.MainPage is NavigationPage navigation ? navigation.CurrentPage : app?.MainPage;

        /// <summary>After each action on the main thread: the platform shows a new top page, or its new title.</summary>
        private void ShowTopPage()
        {
            var page = TopPage;
            if (page == null)
            {
                return;
            }

            if (page != shownPage)
            {
                app.MainPage.IsPlatformEnabled = true;
                foreach (var stacked in app.MainPage.Navigation.NavigationStack)
                {
                    stacked.IsPlatformEnabled = true;
                }
                page.IsPlatformEnabled = true;
                // Pages are laid out only once, at a fixed 360 by 640, when they first come to the
                // top, where a platform lays them out to the screen and again whenever their size
                // changes.
                page.Layout(new Rectangle(0, 0, 360, 640));
                shownPage?.SendDisappearing();
                shownPage = page;
                shownTitle = page.Title;
                Console.WriteLine($"PAGE {page.GetType().Name} \"{page.Title}\"");
                page.SendAppearing();
                // Every WebView on a new page reports at once that its page loaded with success,
                // though nothing is fetched, where Xamarin.Forms raises Navigated only after a
                // real load ends.
                foreach (var webView in Elements(page).OfType<WebView>())
                {
                    var url = (webView.Source as UrlWebViewSource)?.Url;
                    webView.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, url, WebNavigationResult.Success));
                }
            }
            else if (page.Title != shownTitle)
            {
                shownTitle = page.Title;
                Console.WriteLine($"TITLE \"{page.Title}\"");
            }
        }

        private static IEnumerable<Element> Elements(Element root)
        {
            yield return root;
            var children = ((IElementController)root).LogicalChildren.ToList();
            if (root is MenuContainerPage menuPage && menuPage.SlideMenu != null)
            {
                children.Add(menuPage.SlideMenu);
            }
            foreach (var descendant in children.SelectMany(Elements))
            {
                yield return descendant;
            }
        }

        private IEnumerable<object> Contexts() =>
            Elements(TopPage).Select(element => element.BindingContext).Where(context => context != null).Distinct();

        private void Tap(string argument)
        {
            var parts = (argument ?? "").Split(new[] { ' ' }, 2);
            foreach (var context in Contexts())
            {
                // A tap runs the named command on the first binding context that has it, not the
                // command of a view under a finger, and when CanExecute is false it is dropped
                // with no message.
                if (context.GetType().GetProperty(parts[0])?.GetValue(context) is ICommand command)
                {
                    var parameter = parts.Length > 1 ? FindItem(context, parts[1]) ?? parts[1] : null;
                    if (command.CanExecute(parameter))
                    {
                        command.Execute(parameter);
                    }
                    return;
                }
            }
            Console.WriteLine("NOT FOUND " + parts[0]);
        }

        private static bool IsNamed(object item, string text) =>
            ItemNames.Any(name => item.GetType().GetProperty(name)?.GetValue(item)?.ToString() == text);

        private static IEnumerable<object> Lists(object owner) =>
            owner.GetType().GetProperties()
                .Where(property => property.GetIndexParameters().Length == 0 && typeof(IEnumerable).IsAssignableFrom(property.PropertyType)
                                   && property.PropertyType != typeof(string))
                .SelectMany(property => (property.GetValue(owner) as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>());

        /// <summary>The item of that name in the view model's lists, or in those items' own lists.</summary>
        private static object FindItem(object context, string text)
        {
            var items = Lists(context).Where(item => item != null && !(item is string)).ToList();
            return items.FirstOrDefault(item => IsNamed(item, text))
                   ?? items.SelectMany(Lists).FirstOrDefault(item => item != null && IsNamed(item, text));
        }

        private void Type(string argument)
        {
            var parts = (argument ?? "").Split(new[] { ' ' }, 2);
            var text = parts.Length > 1 ? parts[1] : "";
            foreach (var context in Contexts())
            {
                var property = context.GetType().GetProperty(parts[0]);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(context, Convert.ChangeType(text, property.PropertyType, CultureInfo.InvariantCulture));
                    return;
                }
            }
            Console.WriteLine("NOT FOUND " + parts[0]);
        }

        /// <summary>Moves the visible region of the map on the page on top to that centre, keeping its span.</summary>
        private void Drag(string argument)
        {
            var map = Elements(TopPage).OfType<Xamarin.Forms.Maps.Map>().FirstOrDefault();
            var region = map?.VisibleRegion;
            if (region == null)
            {
                Console.WriteLine("NOT FOUND map");
                return;
            }

            var coordinates = (argument ?? "").Split(',').Select(part => double.Parse(part, CultureInfo.InvariantCulture)).ToArray();
            map.SetVisibleRegion(new Xamarin.Forms.Maps.MapSpan(
                new Xamarin.Forms.Maps.Position(coordinates[0], coordinates[1]), region.LatitudeDegrees, region.LongitudeDegrees));
        }

        private void Select(string text)
        {
            foreach (var listView in Elements(TopPage).OfType<ListView>())
            {
                var items = listView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                var index = items.FindIndex(item => IsNamed(item, text) || item?.ToString() == text);
                if (index < 0)
                {
                    continue;
                }

                var template = listView.ItemTemplate is DataTemplateSelector selector
                    ? selector.SelectTemplate(items[index], listView) : listView.ItemTemplate;
                // A new cell made from the template stands in for the row on screen, so the tapped
                // event carries a cell the list never displayed, unlike Xamarin.Forms, which
                // passes the row's own cell.
                var cell = template?.CreateContent() as Cell ?? new TextCell();
                cell.BindingContext = items[index];
                listView.NotifyRowTapped(index, cell);
                return;
            }
            Console.WriteLine("NOT FOUND " + text);
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var host = new AppHost();
            host.Start();
            string line;
            while ((line = Console.ReadLine()) != null && host.Execute(line))
            {
            }
            Environment.Exit(0);
        }
    }
}
