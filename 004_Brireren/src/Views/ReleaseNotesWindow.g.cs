#pragma warning disable 1591

namespace Brireren.Views {
    
    
    /// <summary>
    /// ReleaseNotesWindow
    /// </summary>
    public sealed class ReleaseNotesWindow : global::Catel.Windows.DataWindow, global::System.Windows.Markup.IComponentConnector {
        
        private bool _contentLoaded;

        public ReleaseNotesWindow() : 
                this(null) {
        }
        
        public ReleaseNotesWindow(Brireren.ViewModels.ReleaseNotesViewModel viewModel) : 
                base(viewModel, global::Catel.Windows.DataWindowMode.Close, null, global::Catel.Windows.DataWindowDefaultButton.OK, true, global::Catel.Windows.InfoBarMessageControlGenerationMode.Inline, true) {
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
            global::System.Uri resourceLocater = new global::System.Uri("/Brireren.Ui.Apps;component/views/releasenoteswindow.xaml", global::System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\ReleaseNotesWindow.xaml"
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        internal global::System.Delegate _CreateDelegate(global::System.Type delegateType, string handler) {
            return global::System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "5.0.6.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification="Generated code.")]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
