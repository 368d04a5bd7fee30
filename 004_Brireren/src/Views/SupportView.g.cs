#pragma warning disable 1591

namespace Brireren.Views {
    
    
    /// <summary>
    /// SupportView
    /// </summary>
    public class SupportView : global::Catel.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        
        public static readonly System.Windows.DependencyProperty ShowSupportPackageProperty = System.Windows.DependencyProperty.Register(nameof(ShowSupportPackage), typeof(bool), typeof(SupportView), new System.Windows.PropertyMetadata(true));
        public static readonly System.Windows.DependencyProperty ShowFixItProperty = System.Windows.DependencyProperty.Register(nameof(ShowFixIt), typeof(bool), typeof(SupportView), new System.Windows.PropertyMetadata(true));
        public static readonly System.Windows.DependencyProperty ShowAutomaticUpdatesProperty = System.Windows.DependencyProperty.Register(nameof(ShowAutomaticUpdates), typeof(bool), typeof(SupportView), new System.Windows.PropertyMetadata(true));
        public static readonly System.Windows.DependencyProperty ShowLogViewerProperty = System.Windows.DependencyProperty.Register(nameof(ShowLogViewer), typeof(bool), typeof(SupportView), new System.Windows.PropertyMetadata(true));
        public static readonly System.Windows.DependencyProperty ShowWorkspaceManagementProperty = System.Windows.DependencyProperty.Register(nameof(ShowWorkspaceManagement), typeof(bool), typeof(SupportView), new System.Windows.PropertyMetadata(true));
        public static readonly System.Windows.DependencyProperty ShowCommandLineProperty = System.Windows.DependencyProperty.Register(nameof(ShowCommandLine), typeof(bool), typeof(SupportView), new System.Windows.PropertyMetadata(true));

        private bool _contentLoaded;

        public SupportView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the ShowSupportPackage value.
        /// </summary>
        public bool ShowSupportPackage {
            get {
                return ((bool)(this.GetValue(ShowSupportPackageProperty)));
            }
            set {
                this.SetValue(ShowSupportPackageProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the ShowFixIt value.
        /// </summary>
        public bool ShowFixIt {
            get {
                return ((bool)(this.GetValue(ShowFixItProperty)));
            }
            set {
                this.SetValue(ShowFixItProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the ShowAutomaticUpdates value.
        /// </summary>
        public bool ShowAutomaticUpdates {
            get {
                return ((bool)(this.GetValue(ShowAutomaticUpdatesProperty)));
            }
            set {
                this.SetValue(ShowAutomaticUpdatesProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the ShowLogViewer value.
        /// </summary>
        public bool ShowLogViewer {
            get {
                return ((bool)(this.GetValue(ShowLogViewerProperty)));
            }
            set {
                this.SetValue(ShowLogViewerProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the ShowWorkspaceManagement value.
        /// </summary>
        public bool ShowWorkspaceManagement {
            get {
                return ((bool)(this.GetValue(ShowWorkspaceManagementProperty)));
            }
            set {
                this.SetValue(ShowWorkspaceManagementProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets the ShowCommandLine value.
        /// </summary>
        public bool ShowCommandLine {
            get {
                return ((bool)(this.GetValue(ShowCommandLineProperty)));
            }
            set {
                this.SetValue(ShowCommandLineProperty, value);
            }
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
            global::System.Uri resourceLocater = new global::System.Uri("/Brireren.Ui.Apps;component/views/supportview.xaml", global::System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\SupportView.xaml"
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
