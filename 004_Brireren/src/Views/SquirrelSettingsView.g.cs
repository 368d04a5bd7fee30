#pragma warning disable 1591

namespace Brireren.Views {
    
    
    /// <summary>
    /// SquirrelSettingsView
    /// </summary>
    public class SquirrelSettingsView : global::Catel.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        
        #line 9 "..\..\..\Views\SquirrelSettingsView.xaml"
        internal System.Windows.Controls.Label updateSystemNotAvailableLabel;
        
        #line default
        #line hidden
        
        #line 13 "..\..\..\Views\SquirrelSettingsView.xaml"
        internal System.Windows.Controls.CheckBox automaticallyInstallUpdatesCheckBox;
        
        #line default
        #line hidden
        
        #line 25 "..\..\..\Views\SquirrelSettingsView.xaml"
        internal System.Windows.Controls.ComboBox availableUpdateChannelsComboBox;
        
        #line default
        #line hidden
        
        #line 30 "..\..\..\Views\SquirrelSettingsView.xaml"
        internal System.Windows.Controls.Label updateChannelDescriptionLabel;
        
        #line default
        #line hidden
        
        #line 31 "..\..\..\Views\SquirrelSettingsView.xaml"
        internal System.Windows.Controls.Label updateChannelPrereleaseWarningLabel;
        
        #line default
        #line hidden
        
        #line 32 "..\..\..\Views\SquirrelSettingsView.xaml"
        internal System.Windows.Controls.Label updateChannelUpdatesGroupedWarningLabel;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        public SquirrelSettingsView() {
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
            global::System.Uri resourceLocater = new global::System.Uri("/Brireren.Ui.Apps;component/views/squirrelsettingsview.xaml", global::System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\SquirrelSettingsView.xaml"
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
            this.updateSystemNotAvailableLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 2:
            this.automaticallyInstallUpdatesCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 3:
            this.availableUpdateChannelsComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 4:
            this.updateChannelDescriptionLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 5:
            this.updateChannelPrereleaseWarningLabel = ((System.Windows.Controls.Label)(target));
            return;
            case 6:
            this.updateChannelUpdatesGroupedWarningLabel = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
