/*
 * Code-behind for a Catel user control for keyboard mappings; it only loads its markup through
 * InitializeComponent.
 */
namespace Brireren.Views
{
    using Catel.Windows.Controls;

    /// <summary>
    /// UserControl to manage keyboard mappings.
    /// </summary>
    public partial class KeyboardMappingsRibbonView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardMappingsRibbonView" /> class.
        /// </summary>
        public KeyboardMappingsRibbonView()
        {
            InitializeComponent();
        }
    }
}
