/*
 * Lets the user drag a ListView row onto another row to reorder it by setting the dragged item's
 * Position. Loading enables AllowDrop and hooks the mouse and drag events, and unloading restores
 * the earlier AllowDrop and unhooks them. A left press records the start point, and a move beyond
 * the system drag distance calls BeginDrag. BeginDrag shows a translucent copy of the row that
 * follows the pointer vertically while DoDragDrop runs. The payload travels under the format name
 * listViewRowData, which OnDrop and OnDragEnter both check.
 */
namespace Brireren.Behaviors
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;

	using Catel;
	using Catel.Data;
	using Catel.Logging;
	using Catel.Windows;
	using Catel.Windows.Interactivity;

	using Brireren.Data;

    using DataObject = System.Windows.DataObject;
	using DragDropEffects = System.Windows.DragDropEffects;
	using DragEventArgs = System.Windows.DragEventArgs;
	using MouseEventArgs = System.Windows.Input.MouseEventArgs;

    public class ArrangableListViewDragDropBehavior : BehaviorBase<ListView> {
	    #region Constants
	    private static readonly ILog Log = LogManager.GetLogger(typeof(ArrangableListViewDragDropBehavior));
	    #endregion

        /// <summary>
        /// Exists only during a drag. InitializeAdorner creates it, and it is removed and set to
        /// null after DoDragDrop returns.
        /// </summary>
        private DragAdorner _adorner;
	    /// <summary>
	    /// Press position relative to the ListView. Both the drag threshold and the adorner's
	    /// vertical offset are measured from it.
	    /// </summary>
	    private Point _startPoint;
	    private bool _initialAllowDrop;

	    protected override void OnAssociatedObjectLoaded() {
		    base.OnAssociatedObjectLoaded();
		    // Saved so that unloading can restore whatever AllowDrop the ListView had before.
		    _initialAllowDrop = AssociatedObject.AllowDrop;
		    AssociatedObject.SetCurrentValue(UIElement.AllowDropProperty, true);
		    AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
		    AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
		    AssociatedObject.DragEnter += OnDragEnter;
		    AssociatedObject.Drop += OnDrop;
	    }

	    protected override void OnAssociatedObjectUnloaded() {
		    base.OnAssociatedObjectUnloaded();
		    AssociatedObject.SetCurrentValue(UIElement.AllowDropProperty, _initialAllowDrop);
		    AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
		    AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
		    AssociatedObject.DragEnter -= OnDragEnter;
		    AssociatedObject.Drop -= OnDrop;
	    }

	    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
		    try {
			    _startPoint = e.GetPosition(AssociatedObject);
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to handle AssociatedObject.PreviewMouseLeftButtonDown event");
		    }
	    }

	    private void OnPreviewMouseMove(object sender, MouseEventArgs e) {
		    try {
			    if (e.LeftButton != MouseButtonState.Pressed) {
				    return;
			    }

			    var mousePosition = e.GetPosition(AssociatedObject);
			    // Movement on either axis is enough. For example, if the minimum is 4 pixels, a
			    // move of 5 pixels horizontally and 0 vertically starts the drag.
			    if (
				    (Math.Abs(mousePosition.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance) ||
				    Math.Abs(mousePosition.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance) {
				    BeginDrag(e);
			    }
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to handle AssociatedObject.PreviewMouseMove event");
		    }
	    }

	    private void OnDrop(object sender, DragEventArgs e) {
		    try {
			    if (!e.Data.GetDataPresent("listViewRowData")) {
				    return;
			    }

			    // The cast assumes the dragged item implements IArrangable. Any other type throws,
			    // and the catch below logs it.
			    var data = (IArrangable)e.Data.GetData("listViewRowData");

			    var target = ((DependencyObject)e.OriginalSource).FindLogicalOrVisualAncestorByType<ListViewItem>();
			    if (target is null) {
				    return;
			    }

			    var listView = AssociatedObject;
			    var dataItem = listView.ItemContainerGenerator.ItemFromContainer(target);
			    var index = listView.Items.IndexOf(dataItem);
			    // Position is set to the target's index plus one, so dropping onto the row at
			    // index 2 gives Position 3.
			    data.Position = index + 1;
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to handle AssociatedObject.Drop event");
		    }
	    }

	    private void OnDragEnter(object sender, DragEventArgs e) {
		    try {
			    // Refuses the drop when the payload is not a row, or when the ListView handling
			    // the event is also the event's Source.
			    if (!e.Data.GetDataPresent("listViewRowData") || (sender == e.Source)) {
				    e.Effects = DragDropEffects.None;
			    }
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to handle AssociatedObject.DragEnter event");
		    }
	    }

	    private void BeginDrag(RoutedEventArgs e) {
		    try {
			    var listView = AssociatedObject;
			    var target = ((DependencyObject) e.OriginalSource).FindLogicalOrVisualAncestorByType<ListViewItem>();
			    if (target is null) {
                    return;
			    }

			    var dataItem = listView.ItemContainerGenerator.ItemFromContainer(target);

			    InitializeAdorner(target);

			    // These handlers exist only for the drag started here and are removed once
			    // DoDragDrop returns. The VisualBrush-based copy is added just before, so it is
			    // visible from the first drag-over event.
			    listView.PreviewDragOver += OnListViewDragOver;
			    listView.DragLeave += OnListViewDragLeave;
			    listView.DragEnter += OnDragEnter;

			    var data = new DataObject("listViewRowData", dataItem);

			    // DoDragDrop blocks until the drop finishes or is cancelled, so the lines after it
			    // form the drag's cleanup.
			    DragDrop.DoDragDrop(AssociatedObject, data, DragDropEffects.Move);

			    listView.PreviewDragOver -= OnListViewDragOver;
			    listView.DragLeave -= OnListViewDragLeave;
			    listView.DragEnter -= OnDragEnter;

			    if (_adorner is null) {
				    return;
			    }

			    AdornerLayer.GetAdornerLayer(listView).Remove(_adorner);
			    _adorner = null;
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to begin drag");
			    // Rethrown, so OnPreviewMouseMove's catch logs it a second time and the move
			    // handler still returns normally.
			    throw;
		    }
	    }

	    private void InitializeAdorner(UIElement uiElement)
	    {
		    try
		    {
			    var visualBrush = new VisualBrush(uiElement);
			    _adorner = new DragAdorner(uiElement, uiElement.RenderSize, visualBrush) {Opacity = 0.4};
			    var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
			    layer.Add(_adorner);
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to initialize adorner");
            }
	    }

	    private void OnListViewDragLeave(object sender, DragEventArgs e) {
		    try
		    {
			    var listView = AssociatedObject;

		        // Only leave events whose original source is the ListView itself are considered,
		        // not those coming from its rows. Of those, a pointer outside the content bounds
		        // marks the event handled.
		        if (!ReferenceEquals(e.OriginalSource, listView))
		        {
		            return;
		        }
		    
		        var pos = e.GetPosition(listView);
		        var rect = VisualTreeHelper.GetContentBounds(listView);
		        if (!rect.Contains(pos))
		        {
		            e.Handled = true;
		        }
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to handle listView.DragLeave event");
		    }
	    }

	    private void OnListViewDragOver(object sender, DragEventArgs args) {
		    if (_adorner is null) {
			    return;
		    }

		    try {
			    // Moves the copy vertically only, by the pointer's distance from the press point.
			    // A pointer 30 pixels below the press shifts it down 30.
			    _adorner.OffsetTop = args.GetPosition(AssociatedObject).Y - _startPoint.Y;
		    }
		    catch (Exception ex) {
			    Log.Error(ex, "Failed to handle listView.PreviewDragOver event");
		    }
	    }
	}
}
