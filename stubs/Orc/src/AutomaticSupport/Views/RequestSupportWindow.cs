// Stand-in for Orc.AutomaticSupport's request support window, written for this project: remote help is not rebuilt,
// so the plain window only says that no support tool was downloaded or started (the service logs the same).
using System.Windows;
using System.Windows.Controls;
using Catel.Windows;

namespace Orc.AutomaticSupport.Views
{
    public class RequestSupportWindow : DataWindow
    {
        public RequestSupportWindow()
            : base(DataWindowMode.Close)
        {
            Content = new TextBlock { Margin = new Thickness(6), Text = "Remote help is not available: no support tool was downloaded or started." };
        }
    }
}
