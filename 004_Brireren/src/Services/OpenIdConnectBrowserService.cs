namespace Brireren.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Catel;
    using Catel.Logging;
    using IdentityModel.OidcClient.Browser;

    public class OpenIdConnectBrowserService : IBrowser
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OpenIdConnectBrowserService));

        private readonly ApplicationInfo _applicationInfo;
        private BrowserOptions _options;

        public OpenIdConnectBrowserService(ApplicationInfo applicationInfo)
        {
            Argument.IsNotNull(() => applicationInfo);

            _applicationInfo = applicationInfo;
        }

        /// <summary>
        /// Shows the start URL in a separate window with an embedded browser and waits until the
        /// browser heads for the end URL or the user closes the window. A redirect is reported as
        /// Success with the full redirect URI as the response. Closing the window without one gives
        /// UserCancel. While it waits, the main window is disabled and dimmed in visible display
        /// mode.
        /// </summary>
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Kept in a field because BrowserIsNavigatingToRedirectUri reads the end URL from it.
            _options = options;

            var window = new Window
            {
                Width = 900,
                Height = 625,
                Title = $"Login to access '{_applicationInfo.General.Name}' application"
            };

            var webBrowser = new WebBrowser();

            // Starts at zero with a maximum of one, so the await further down blocks until the
            // Closing handler releases it once.
            var signal = new SemaphoreSlim(0, 1);

            // Stays UserCancel unless the navigation handler replaces it before the window closes.
            var result = new BrowserResult
            {
                ResultType = BrowserResultType.UserCancel,
            };

            NavigatingCancelEventHandler navigationStartingHandler = (s, e) =>
            {
                if (BrowserIsNavigatingToRedirectUri(e.Uri))
                {
                    // The redirect page itself is never loaded; only its URI is captured.
                    e.Cancel = true;

                    result = new BrowserResult()
                    {
                        ResultType = BrowserResultType.Success,
                        Response = e.Uri.AbsoluteUri
                    };

                    // Closing the window runs the Closing handler, which releases the semaphore
                    // and resumes InvokeAsync.
                    window.Close();
                }
            };

            webBrowser.Navigating += navigationStartingHandler;

            window.Closing += (s, e) =>
            {
                try
                {
                    webBrowser.Navigating -= navigationStartingHandler;
                    // A second release would exceed the maximum of one and throw; the catch logs
                    // that instead of letting it escape the event.
                    signal.Release();
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            };

            window.Content = webBrowser;
            // The window is shown before the source is set, so loading starts inside a window that
            // is already visible.
            window.Show();

            webBrowser.Source = new Uri(_options.StartUrl);

            var mainWindow = Application.Current.MainWindow;

            // The token runs the first delegate on entry and the second on disposal, so the main
            // window is re-enabled even when WaitAsync throws on cancellation.
            using (new DisposableToken<OpenIdConnectBrowserService>(this,
                disposableToken =>
                {
                    if (options.DisplayMode == DisplayMode.Visible && mainWindow is not null)
                    {
                        Log.Info("Disabling main window");

                        mainWindow.SetCurrentValue(UIElement.IsEnabledProperty, false);
                        mainWindow.SetCurrentValue(UIElement.OpacityProperty, 0.5);
                    }
                },
                disposableToken =>
                {
                    if (options.DisplayMode == DisplayMode.Visible && mainWindow is not null)
                    {
                        Log.Info("Enabling main window");

                        mainWindow.SetCurrentValue(UIElement.IsEnabledProperty, true);
                        mainWindow.SetCurrentValue(UIElement.OpacityProperty, 1.0);
                    }
                }))
            {
                try
                {
                    await signal.WaitAsync(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    window.Close();
                    throw;
                }
            }

            return result;
        }

        private bool BrowserIsNavigatingToRedirectUri(Uri uri)
        {
            // This is a prefix match, so a redirect that carries a query string after the end URL
            // still counts.
            return uri.AbsoluteUri.StartsWith(_options.EndUrl);
        }
    }
}
