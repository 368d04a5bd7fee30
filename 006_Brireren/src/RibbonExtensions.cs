/*
 * Extension methods that put items on a Fluent ribbon and give a button a hidden window-size menu.
 * The Add methods resolve services from the default service locator, and the toolbar views are
 * added at most once per ribbon. Control plus right-click on a button builds a context menu whose
 * entries resize the main window, either to a preset or to a size entered in a
 * CustomWindowSizeViewModel dialog. Sizes are given in physical pixels and converted to WPF
 * device-independent units before they are applied.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Catel.Windows.Input;
using Fluent;
using Brireren.Services;
using Brireren.ViewModels;
using Brireren.Views;
using Orc.Theming;
using Orchestra;
using Application = System.Windows.Application;
using Button = Fluent.Button;
using MenuItem = Fluent.MenuItem;
using Ribbon = Fluent.Ribbon;

namespace Brireren
{
    public static class RibbonExtensions
    {
        public static void AddDeploymentChannel(this Ribbon ribbon)
        {
            Argument.IsNotNull(() => ribbon);

            // Calling this twice leaves one indicator, because an existing DeploymentChannelView
            // ends the method before the add.
            if (ribbon.ToolBarItems.Any(x => x is DeploymentChannelView))
            {
                return;
            }

            ribbon.ToolBarItems.Add(new DeploymentChannelView());
        }

        public static void AddAccountStatus(this Ribbon ribbon)
        {
            Argument.IsNotNull(() => ribbon);

            if (ribbon.ToolBarItems.Any(x => x is AccountRibbonView))
            {
                return;
            }

            var accountService = ServiceLocator.Default.ResolveType<IAccountService>();
            // When the account service reports it is unavailable, no status view is added at all.
            if (!accountService.IsAvailable)
            {
                return;
            }

            ribbon.ToolBarItems.Add(new AccountRibbonView());
        }

        public static void AddDocumentationButton(this Ribbon ribbon)
        {
            Argument.IsNotNull(() => ribbon);

            var icon = new FontImage();
            icon.FontFamily = "FontAwesome5";
            icon.ItemName = Fonts.FontAwesome5.Book;

            var appinfo = ServiceLocator.Default.ResolveType<ApplicationInfo>();
            var documentationUrl = appinfo.General.Documentation;

            // With a blank documentation setting no button is added; otherwise a click hands the
            // URL to the process service to open it.
            if (!string.IsNullOrWhiteSpace(documentationUrl))
            {
                var documentationButton = ribbon.AddRibbonButton(icon.GetImageSource(), () =>
                {
                    var processService = ServiceLocator.Default.ResolveType<IProcessService>();
                    processService.StartProcess(documentationUrl);
                });
                documentationButton.SetCurrentValue(FrameworkElement.ToolTipProperty, "View documentation");
            }
        }

        public static void AddWindowResizeContextMenu(this Button button)
        {
            button.MouseRightButtonDown += (sender, e) =>
            {
                // Without Control held, the event stays unhandled, so normal right-click handling
                // runs; with it, a new menu is built and opened on every such click.
                if (KeyboardHelper.AreKeyboardModifiersPressed(ModifierKeys.Control))
                {
                    var contextMenu = CreateWindowSizeContextMenu();
                    contextMenu.SetCurrentValue(System.Windows.Controls.ContextMenu.IsOpenProperty, true);

                    e.Handled = true;
                }
            };
        }

        private static ContextMenu CreateWindowSizeContextMenu()
        {
            var contextMenu = new ContextMenu();

            // Preset sizes are physical pixels; ResizeWindow converts them to window units.
            var menuItem1280x720 = CreateMenuItem("1280 x 720 (720p)", () => ResizeWindow(1280, 720));
            contextMenu.Items.Add(menuItem1280x720);

            var menuItem1920x1080 = CreateMenuItem("1920 x 1080 (1080p)", () => ResizeWindow(1920, 1080));
            contextMenu.Items.Add(menuItem1920x1080);

            // The custom entry uses the Func<Task> overload, so the dialog is awaited inside the
            // click handler.
            var menuItemCustom = CreateMenuItem("Custom size...", async () => await ResizeWindowCustomAsync());
            contextMenu.Items.Add(menuItemCustom);

            return contextMenu;
        }

        private static MenuItem CreateMenuItem(string header, Action handler)
        {
            var menuItem = new MenuItem
            {
                Header = header,
            };

            menuItem.Click += (sender, e) =>
            {
                handler();
            };

            return menuItem;
        }

        private static MenuItem CreateMenuItem(string header, System.Func<Task> handler)
        {
            var menuItem = new MenuItem
            {
                Header = header,
            };

            menuItem.Click += async (sender, e) =>
            {
                await handler();
            };

            return menuItem;
        }

        private static void ResizeWindow(int width, int height)
        {
            var app = System.Windows.Application.Current;
            if (app is null)
            {
                return;
            }

            var window = app.MainWindow;
            if (window is null)
            {
                return;
            }

            // A maximized or minimized window is restored first, since Width and Height describe
            // the normal-state size.
            if (window.WindowState != WindowState.Normal)
            {
                window.SetCurrentValue(Window.WindowStateProperty, WindowState.Normal);
            }

            var widthInPoints = PixelsToPoints(width, LengthDirection.Horizontal);
            var heightInPoints = PixelsToPoints(height, LengthDirection.Vertical);

            window.SetCurrentValue(FrameworkElement.WidthProperty, widthInPoints);
            window.SetCurrentValue(FrameworkElement.HeightProperty, heightInPoints);
        }

        private static async Task ResizeWindowCustomAsync()
        {
            var serviceLocator = ServiceLocator.Default;
            var uiVisualizerService = serviceLocator.ResolveType<IUIVisualizerService>();
            var viewModelFactory = serviceLocator.ResolveType<IViewModelFactory>();

            var vm = viewModelFactory.CreateViewModel<CustomWindowSizeViewModel>();
            var result = await uiVisualizerService.ShowDialogAsync(vm);
            if (result == true)
            {
                // Width and Height are read as non-null because ValidateFields in
                // CustomWindowSizeViewModel rejects empty values.
                ResizeWindow(vm.Width!.Value, vm.Height!.Value);
            }
        }

        public enum LengthDirection
        {
            Vertical,
            Horizontal,
        }

        /// <summary>
        /// Scales by the ratio of the WPF work area, in device-independent units, to the Windows
        /// Forms working area of the primary screen, in pixels. Example: at 150% scaling a
        /// 1920-pixel-wide work area is 1280 units, so 1920 pixels becomes 1920 * 1280 / 1920 =
        /// 1280 units.
        /// </summary>
        private static double PixelsToPoints(int pixels, LengthDirection direction)
        {
            if (direction == LengthDirection.Horizontal)
            {
                return pixels * SystemParameters.WorkArea.Width / System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            }

            return pixels * SystemParameters.WorkArea.Height / System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
        }
    }
}
