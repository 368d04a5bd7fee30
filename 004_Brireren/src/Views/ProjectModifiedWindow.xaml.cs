/*
 * Catel data window that builds its button row from the view model's DataWindowButtons and falls
 * back to a single OK button when that list is empty. Buttons are added once, at construction or
 * when Catel first assigns a view model, because the parameterless constructor starts without
 * one.
 */
using System.Linq;
using Catel.Windows;
using Brireren.ViewModels;

namespace Brireren.Views
{
    public sealed partial class ProjectModifiedWindow : DataWindow
    {
        private bool _buttonsInitialized;

        #region Constructors
        public ProjectModifiedWindow()
            : this(null)
        {
        }

        public ProjectModifiedWindow(ProjectModifiedViewModel viewModel)
            : base(viewModel, DataWindowMode.Custom)
        {
            // With a null view model, as passed by the parameterless constructor, this adds
            // nothing, and buttons come later from OnViewModelChanged.
            InitializeButtons(viewModel);

            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called when the <see cref="IViewModel"/> has been changed.
        /// </summary>
        protected override void OnViewModelChanged()
        {
            base.OnViewModelChanged();

            if (!(ViewModel is ProjectModifiedViewModel viewModel))
            {
                return;
            }

            InitializeButtons(viewModel);
        }

        private void InitializeButtons(ProjectModifiedViewModel? viewModel)
        {
            if (viewModel is null || _buttonsInitialized)
            {
                return;
            }

            _buttonsInitialized = true;
            
            // Example: a view model listing two buttons gets exactly those two; an empty list gets
            // one OK button wired to the window's own OK handlers.
            if (!viewModel.DataWindowButtons.Any())
            {
                AddCustomButton(DataWindowButton.FromAsync("OK", OnOkExecuteAsync, OnOkCanExecute));
            }
            else
            {
                foreach (var dataWindowButton in viewModel.DataWindowButtons)
                {
                    AddCustomButton(dataWindowButton);
                }
            }
        }
        #endregion
    }
}
