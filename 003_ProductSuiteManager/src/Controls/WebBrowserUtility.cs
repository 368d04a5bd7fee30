/*
 * Adds two WebBrowser helpers. The first is an attached BindableSource string property that
 * navigates the browser whenever the value changes, which lets a binding drive navigation. The
 * second is SetSilent, which reaches the underlying browser COM object through the loaded document
 * and sets its Silent property by late binding.
 */
namespace ProductSuiteManager.Controls
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using Catel;

    public static class WebBrowserUtility
    {
        public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, OnBindableSourceChanged));

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void OnBindableSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Only WebBrowser targets respond; on other elements the value is just stored.
            if (o is WebBrowser browser)
            {
                var uri = e.NewValue as string;
                // A null or empty string navigates with a null Uri. Other strings may be relative
                // or absolute.
                browser.Navigate(!string.IsNullOrEmpty(uri) ? new Uri(uri, UriKind.RelativeOrAbsolute) : null);
            }
        }

        public static void SetSilent(this WebBrowser browser, bool silent)
        {
            Argument.IsNotNull(() => browser);

            //get an IWebBrowser2 from the document
            if (browser.Document is IOleServiceProvider sp)
            {
                // These are the service and interface ids passed to QueryService, whose result is
                // marshalled as IDispatch. Nothing changes when Document is not a service
                // provider.
                var iidWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                var iidWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                sp.QueryService(ref iidWebBrowserApp, ref iidWebBrowser2, out var webBrowser);
                // The HRESULT from QueryService is not checked; only a null out value skips the
                // property call.
                if (webBrowser is not null)
                {
                    // Silent is set by name through IDispatch with PutDispProperty, so no typed
                    // browser interface is needed. The result of InvokeMember is discarded.
                    _ = webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null,
                        webBrowser, new object[] { silent });
                }
            }
        }

        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleServiceProvider
        {
            /// <summary>
            /// PreserveSig makes failures come back as an int HRESULT instead of thrown exceptions.
            /// </summary>
            [PreserveSig]
            int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }
    }
}
