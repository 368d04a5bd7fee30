#pragma warning disable 1591

namespace Brireren.Views {
    
    
    /// <summary>
    /// SquirrelStatusView
    /// </summary>
    public class SquirrelStatusView : global::Catel.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        
        #line 10 "..\..\..\Views\SquirrelStatusView.xaml"
        internal System.Windows.Controls.StackPanel stackPanel;
        
        #line default
        #line hidden
        
        #line 11 "..\..\..\Views\SquirrelStatusView.xaml"
        internal System.Windows.Controls.Image UpdateInstallingImage;
        
        #line default
        #line hidden
        
        #line 12 "..\..\..\Views\SquirrelStatusView.xaml"
        internal Orc.Theming.FontImage UpdateInstallingFontImage;
        
        #line default
        #line hidden
        
        #line 13 "..\..\..\Views\SquirrelStatusView.xaml"
        internal System.Windows.Controls.Image UpdateInstalledImage;
        
        #line default
        #line hidden
        
        #line 14 "..\..\..\Views\SquirrelStatusView.xaml"
        internal System.Windows.Controls.TextBlock VersionTextBlock;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public SquirrelStatusView() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            global::System.Uri resourceLocater = new global::System.Uri("/Brireren.Ui.Apps;component/views/squirrelstatusview.xaml", global::System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\SquirrelStatusView.xaml"
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.stackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 2:
            this.UpdateInstallingImage = ((System.Windows.Controls.Image)(target));
            return;
            case 3:
            this.UpdateInstallingFontImage = ((Orc.Theming.FontImage)(target));
            return;
            case 4:
            this.UpdateInstalledImage = ((System.Windows.Controls.Image)(target));
            return;
            case 5:
            this.VersionTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
