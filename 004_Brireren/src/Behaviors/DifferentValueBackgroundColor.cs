/*
 * Colours a control's background when two bound values differ and restores the control's own
 * background when they match. The background seen at load is remembered, and each change to Value1
 * or Value2 reruns Update. Unloading puts the remembered brush back. The highlight is
 * DifferentBackgroundBrush, or the theme's AccentColor2 brush when that property is null.
 */
namespace Brireren.Behaviors
{
	using System.Windows;
	using System.Windows.Media;
	using Catel;
	using Catel.Windows.Interactivity;
	using Orc.Theming;

	public class DifferentValueBackgroundColor : BehaviorBase<System.Windows.Controls.Control>
	{
		#region Constructors
		public DifferentValueBackgroundColor()
		{
		}
		#endregion

		#region Properties
		public object Value1
		{
			get { return GetValue(Value1Property); }
			set { SetValue(Value1Property, value); }
		}

		public static readonly DependencyProperty Value1Property =
			DependencyProperty.Register(
				nameof(Value1), typeof(object), typeof(DifferentValueBackgroundColor),
				new PropertyMetadata(default, (sender, e) => ((DifferentValueBackgroundColor)sender).OnValue1Changed()));

		public object Value2
		{
			get { return GetValue(Value2Property); }
			set { SetValue(Value2Property, value); }
		}

		public static readonly DependencyProperty Value2Property =
			DependencyProperty.Register(
				nameof(Value2), typeof(object), typeof(DifferentValueBackgroundColor),
				new PropertyMetadata(default, (sender, e) => ((DifferentValueBackgroundColor)sender).OnValue2Changed()));

		public Brush DifferentBackgroundBrush
		{
			get { return (Brush)GetValue(DifferentBackgroundBrushProperty); }
			set { SetValue(DifferentBackgroundBrushProperty, value); }
		}

		public static readonly DependencyProperty DifferentBackgroundBrushProperty =
			DependencyProperty.Register(nameof(DifferentBackgroundBrush), typeof(Brush), typeof(DifferentValueBackgroundColor),
				new PropertyMetadata(null));
		#endregion

		/// <summary>
		/// Captured at load, before Update first runs, so it holds the control's own background
		/// rather than the highlight.
		/// </summary>
		private Brush _originalBackgroundBrush;

		protected override void OnAssociatedObjectLoaded()
		{
			base.OnAssociatedObjectLoaded();

			_originalBackgroundBrush = AssociatedObject.Background;

			Update();
		}

		protected override void OnAssociatedObjectUnloaded()
		{
			AssociatedObject.SetCurrentValue(System.Windows.Controls.Control.BackgroundProperty, _originalBackgroundBrush);

			base.OnAssociatedObjectUnloaded();
		}

		private void OnValue1Changed()
		{
			Update();
		}

		private void OnValue2Changed()
		{
			Update();
		}

		private void Update()
		{
			// Value changes that arrive before load, such as initial bindings, are skipped here.
			// The Update call in OnAssociatedObjectLoaded applies them later.
			if (!IsAssociatedObjectLoaded)
			{
				return;
			}

			var value1 = Value1;
			var value2 = Value2;

			var areEqual = ObjectHelper.AreEqual(value1, value2);
			// SetCurrentValue changes the displayed background without replacing a binding or
			// local value set on Background.
			AssociatedObject.SetCurrentValue(System.Windows.Controls.Control.BackgroundProperty, areEqual ? _originalBackgroundBrush : GetBackgroundBrush());
		}

		private Brush GetBackgroundBrush()
		{
			var brush = DifferentBackgroundBrush ?? ThemeManager.Current.GetThemeColorBrush(ThemeColorStyle.AccentColor2);
			return brush;
		}
	}
}
