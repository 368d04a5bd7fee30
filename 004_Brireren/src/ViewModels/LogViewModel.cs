/*
 * Provides the log view with a listener Type and a fixed title. The type is taken once from the
 * injected provider during construction and never refreshed afterwards.
 */
namespace Brireren.ViewModels
{
    using System;

    using Brireren.Services;

    using Catel;
    using Catel.Data;
    using Catel.MVVM;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class LogViewModel : ViewModelBase
    {
        #region Constructors
        private readonly ILogListenerTypeProvider _logListenerTypeProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="logListenerTypeProvider"/> is <c>null</c>.</exception>
        public LogViewModel(ILogListenerTypeProvider logListenerTypeProvider)
        {
            Argument.IsNotNull(() => logListenerTypeProvider);

            _logListenerTypeProvider = logListenerTypeProvider;

            // Read only once, here. A later change in what the provider returns does not reach
            // this view model.
            LogListenerType = _logListenerTypeProvider.GetLogListenerType();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public Type LogListenerType
        {
            // The setter is private, so the value from the provider is the only one the view can
            // bind to.
            get { return GetValue<Type>(LogListenerTypeProperty); }
            private set { SetValue(LogListenerTypeProperty, value); }
        }

        /// <summary>
        /// Register the LogListenerType property so it is known in the class.
        /// </summary>
        public static readonly PropertyData LogListenerTypeProperty = RegisterProperty(nameof(LogListenerType), typeof(Type));

        /// <summary>
        /// Gets the title of the view model.
        /// </summary>
        /// <value>The title.</value>
        public override string Title { get { return "Log information"; } }
        #endregion
    }
}
