using System;
using System.Windows;
using System.Windows.Controls;

namespace ProductSuiteManager.DataTemplateSelectors
{
    /// <summary>
    /// Template selector for the application state.
    /// </summary>
    public class MainContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the template to the check for updates.
        /// </summary>
        /// <value>
        /// The check for updates template.
        /// </value>
        public DataTemplate CheckForUpdates { get; set; }

        /// <summary>
        /// Gets or sets the template to the select.
        /// </summary>
        /// <value>
        /// The select template.
        /// </value>
        public DataTemplate Select { get; set; }

        /// <summary>
        /// Gets or sets the template to the apply.
        /// </summary>
        /// <value>
        /// The apply template.
        /// </value>
        public DataTemplate Apply { get; set; }

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate" /> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The <see cref="T:System.Windows.DependencyObject" /> to which the data object is bound.</param>
        /// <returns>
        /// A <see cref="T:System.Windows.DataTemplate" /> to use for the data object.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ApplicationState)
            {
                var appState = (ApplicationState)item;
                switch (appState)
                {
                    case ApplicationState.CheckForUpdates:
                        return CheckForUpdates;

                    case ApplicationState.Select:
                        return Select;

                    case ApplicationState.Apply:
                        return Apply;

                    default:
                        throw new ArgumentOutOfRangeException("appState", appState, "App state is not supported");
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
