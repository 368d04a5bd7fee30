/*
 * Shows an element only while the application is in expert mode; otherwise it gets
 * HiddenVisibility, which defaults to Collapsed. The service is resolved once from the default
 * service locator at construction. Loading subscribes to ModeChanged and applies the current mode,
 * and unloading unsubscribes so mode changes stop reaching this behavior.
 */
namespace Brireren.Behaviors
{
	using System.Windows;

	using Catel.IoC;
	using Catel.Windows.Interactivity;

	using Brireren.Services;

	public class ExpertMode : BehaviorBase<FrameworkElement>
	{
	    private readonly IExpertModeService _expertModeService;

	    #region Constructors
        public ExpertMode()
		{
			var serviceLocator = ServiceLocator.Default;
			// Resolved in the constructor, so the service must already be registered when the
			// behavior is created, for example when XAML instantiates it.
			_expertModeService = serviceLocator.ResolveType<IExpertModeService>();
		}
		#endregion

		#region Properties
		public Visibility HiddenVisibility
		{
			get { return (Visibility)GetValue(HiddenVisibilityProperty); }
			set { SetValue(HiddenVisibilityProperty, value); }
		}

		/// <summary>
		/// Register the HiddenVisibility property so it can be used.
		/// </summary>
		public static readonly DependencyProperty HiddenVisibilityProperty =
			DependencyProperty.Register(nameof(HiddenVisibility), typeof (Visibility), typeof (ExpertMode),
				new PropertyMetadata(Visibility.Collapsed));
		#endregion


		protected override void OnAssociatedObjectLoaded()
		{
			base.OnAssociatedObjectLoaded();

			_expertModeService.ModeChanged += OnExpertModeServiceModeChanged;
			UpdateVisibility();
		}

		private void OnExpertModeServiceModeChanged(object sender, ExpertModeEventArgs e)
		{
			UpdateVisibility();
		}

		protected override void OnAssociatedObjectUnloaded()
		{
			_expertModeService.ModeChanged -= OnExpertModeServiceModeChanged;

			base.OnAssociatedObjectUnloaded();
		}

		private void UpdateVisibility()
		{
			var visibility = HiddenVisibility;
			var isInExpertMode = _expertModeService.IsInExpertMode;
			// Expert mode always takes precedence. With HiddenVisibility set to Hidden, the
			// element is Visible in expert mode and Hidden otherwise.
			var newVisibility = isInExpertMode ? Visibility.Visible : visibility;

			AssociatedObject.SetCurrentValue(UIElement.VisibilityProperty, newVisibility);
		}
	}
}
