/*
 * Lets a row be dragged out of a ListView and dropped onto a ListView that uses this behavior,
 * where the dragged item is appended to the target's Items. Loading enables AllowDrop and hooks
 * the mouse and drag events, and unloading restores the previous AllowDrop and unhooks them. The
 * payload uses the format name listViewRowData, and no dragged copy of the row is drawn.
 */
namespace Brireren.Behaviors
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using Catel;
	using Catel.Windows;
	using Catel.Windows.Interactivity;

    using DataObject = System.Windows.DataObject;
	using DragDropEffects = System.Windows.DragDropEffects;
	using DragEventArgs = System.Windows.DragEventArgs;
	using MouseEventArgs = System.Windows.Input.MouseEventArgs;

	public class ListViewRowsReorderingBehavior : BehaviorBase<ListView>
	{
		#region Fields
		/// <summary>
		/// Measured relative to the root because GetPosition receives null. The move handler uses
		/// the same reference, so the two points can be compared.
		/// </summary>
		private Point _startPoint;
		private bool _initialAllowDrop;
		#endregion

		protected override void OnAssociatedObjectLoaded() {
			base.OnAssociatedObjectLoaded();

			_initialAllowDrop = AssociatedObject.AllowDrop;
			AssociatedObject.SetCurrentValue(UIElement.AllowDropProperty, true);
			AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
			AssociatedObject.DragEnter += OnDragEnter;
			AssociatedObject.Drop += OnDrop;
		}

		protected override void OnAssociatedObjectUnloaded() {
			AssociatedObject.SetCurrentValue(UIElement.AllowDropProperty, _initialAllowDrop);
			AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
			AssociatedObject.DragEnter -= OnDragEnter;
			AssociatedObject.Drop -= OnDrop;
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			// Store the mouse position
			_startPoint = e.GetPosition(null);
		}

		private void OnPreviewMouseMove(object sender, MouseEventArgs e) {
			// Get the current mouse position
			var mousePos = e.GetPosition(null);
			var diff = _startPoint - mousePos;

			if (e.LeftButton != MouseButtonState.Pressed) {
				return;
			}

			// The drag starts only once either axis exceeds its system minimum. Smaller movements
			// are treated as a click.
			if ((Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance) && (Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)) {
				return;
			}

			var listView = sender as ListView;
			if (listView is null) {
                return;
			}

			var originalSource = e.OriginalSource as DependencyObject;
			if (originalSource is null) {
                return;
			}

			var listViewItem = originalSource.FindLogicalOrVisualAncestorByType<ListViewItem>();
			if (listViewItem is null) {
				return;
			}

			// Find the data behind the ListViewItem
			var dataItem = listView.ItemContainerGenerator.ItemFromContainer(listViewItem);

			// Initialize the drag & drop operation
            var data = new DataObject("listViewRowData", dataItem);
			// The row container, not the ListView, is the drag source. DoDragDrop blocks until the
			// drop ends.
			DragDrop.DoDragDrop(listViewItem, data, DragDropEffects.Move);
		}

		private void OnDrop(object sender, DragEventArgs e) {
			if (!e.Data.GetDataPresent("listViewRowData")) {
				return;
			}

			var newSource = e.Data.GetData("listViewRowData");

			var listView = sender as ListView;
			// Adds the dragged object itself to the drop target. Nothing is removed from the
			// source list here, and a sender that is not a ListView does nothing.
			listView?.Items.Add(newSource);
		}

		private void OnDragEnter(object sender, DragEventArgs e) {
			if (!e.Data.GetDataPresent("listViewRowData") || (sender == e.Source)) {
				e.Effects = DragDropEffects.None;
			}
		}
	}
}
