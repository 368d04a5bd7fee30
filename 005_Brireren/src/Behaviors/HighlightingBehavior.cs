/*
 * Drives hover highlighting across many elements through one shared highlighting service. When the
 * mouse enters an element, its RepresentedObject becomes the service's highlighted object, and
 * every attached behaviour reacts to the change event by playing a show, hide or reset storyboard
 * on its own element. Storyboards are looked up by resource name once the element has loaded, and
 * again whenever a name property changes. Handlers are attached on load and detached on unload,
 * and a behaviour never replays the storyboard it ran last.
 */
namespace Brireren.Behaviors
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using Catel;
    using Catel.IoC;
    using Catel.Services;
    using Catel.Windows.Interactivity;
    using global::Brireren.Services;

    public class HighlightingBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Resolved once in the static constructor and shared by every instance, so all behaviours
        /// see the same highlighted object and the same change event.
        /// </summary>
        private static readonly IHighlightingService _highlightingService;

        /// <summary>
        /// Records whether this element's object was the highlighted one at the previous change; it
        /// is compared with the new state to catch the moment the element becomes highlighted.
        /// </summary>
        private bool _isCurrentlyHighlighted;

        /// <summary>
        /// Lets Play avoid restarting the same storyboard; it always points at the last storyboard
        /// that actually began.
        /// </summary>
        private Storyboard _lastRanStoryboard;
        private Storyboard _showHighlightStoryboard;
        private Storyboard _hideHighlightStoryboard;
        private Storyboard _resetHighlightStoryboard;

        public static readonly DependencyProperty RepresentedObjectProperty = DependencyProperty.Register(nameof(RepresentedObject), typeof(object),
            typeof(HighlightingBehavior), new PropertyMetadata(default));

        public static readonly DependencyProperty InvertProperty = DependencyProperty.Register(nameof(Invert), typeof(bool),
            typeof(HighlightingBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Changing any of the three storyboard names re-resolves all three through
        /// UpdateStoryboards.
        /// </summary>
        public static readonly DependencyProperty ShowStoryboardNameProperty = DependencyProperty.Register(nameof(ShowStoryboardName), typeof(string),
            typeof(HighlightingBehavior), new PropertyMetadata("ShowHighlightStoryboard", (sender, e) =>
            {
                var highlightingBehavior = (HighlightingBehavior)sender;

                highlightingBehavior.UpdateStoryboards();
            }));

        public static readonly DependencyProperty HideStoryboardNameProperty = DependencyProperty.Register(nameof(HideStoryboardName), typeof(string),
            typeof(HighlightingBehavior), new PropertyMetadata("HideHighlightStoryboard", (sender, e) =>
            {
                var highlightingBehavior = (HighlightingBehavior)sender;

                highlightingBehavior.UpdateStoryboards();
            }));

        public static readonly DependencyProperty ResetStoryboardNameProperty = DependencyProperty.Register(nameof(ResetStoryboardName), typeof(string),
            typeof(HighlightingBehavior), new PropertyMetadata("ResetHighlightStoryboard", (sender, e) =>
            {
                var highlightingBehavior = (HighlightingBehavior)sender;

                highlightingBehavior.UpdateStoryboards();
            }));

        static HighlightingBehavior()
        {
            var serviceLocator = ServiceLocator.Default;
            _highlightingService = serviceLocator.ResolveType<IHighlightingService>();
        }

        public object RepresentedObject
        {
            get { return GetValue(RepresentedObjectProperty); }
            set { SetValue(RepresentedObjectProperty, value); }
        }
        public bool Invert
        {
            get { return (bool)GetValue(InvertProperty); }
            set { SetValue(InvertProperty, value); }
        }
        public string ShowStoryboardName
        {
            get { return (string)GetValue(ShowStoryboardNameProperty); }
            set { SetValue(ShowStoryboardNameProperty, value); }
        }
        public string HideStoryboardName
        {
            get { return (string)GetValue(HideStoryboardNameProperty); }
            set { SetValue(HideStoryboardNameProperty, value); }
        }
        public string ResetStoryboardName
        {
            get { return (string)GetValue(ResetStoryboardNameProperty); }
            set { SetValue(ResetStoryboardNameProperty, value); }
        }

        protected override void OnAssociatedObjectLoaded()
        {
            base.OnAssociatedObjectLoaded();

            AssociatedObject.MouseEnter += OnMouseEnter;
            AssociatedObject.MouseLeave += OnMouseLeave;

            // The service is static and long-lived, so this subscription keeps the behaviour
            // reachable until the matching unsubscribe in OnAssociatedObjectUnloaded.
            _highlightingService.HighlightedObjectChanged += OnHighlightedObjectChanged;

            // Resolving here, with the element in the visual tree, lets TryFindResource find
            // storyboards defined on ancestors or in application resources.
            UpdateStoryboards();
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            AssociatedObject.MouseEnter -= OnMouseEnter;
            AssociatedObject.MouseLeave -= OnMouseLeave;

            _highlightingService.HighlightedObjectChanged -= OnHighlightedObjectChanged;

            base.OnAssociatedObjectUnloaded();
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            var representedObject = RepresentedObject;
            // A null RepresentedObject leaves the current highlight untouched rather than clearing
            // it.
            if (representedObject is not null)
            {
                _highlightingService.HighlightedObject = representedObject;
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the highlight whatever it was, so once the service raises its change event,
            // every behaviour takes the reset path.
            _highlightingService.HighlightedObject = default;
        }

        private void OnHighlightedObjectChanged(object sender, System.EventArgs e)
        {
            var wasHighlighted = _isCurrentlyHighlighted;

            // Cleared first so that the no-highlight path below leaves this element marked as not
            // highlighted.
            _isCurrentlyHighlighted = false;

            var highlightedObject = _highlightingService.HighlightedObject;
            if (highlightedObject is null)
            {
                // Nothing is selected

                ResetHighlighting();
                return;
            }

            var representedObject = RepresentedObject;
            // Both sides are typed object, so == compares references: an equal but distinct
            // instance, or a separately boxed value, does not count as a match.
            if (representedObject is not null && highlightedObject == representedObject)
            {
                _isCurrentlyHighlighted = true;
            }

            // Only when the value is high
            var showHighlight = wasHighlighted != _isCurrentlyHighlighted && _isCurrentlyHighlighted;
            // Example: hovering element A sets A's object, so A goes from false to true and shows,
            // while every other element stays false and hides; Invert swaps these, so the others
            // show and A hides.
            if (Invert)
            {
                showHighlight = !showHighlight;
            }

            if (showHighlight)
            {
                ShowHighlighting();
            }
            else
            {
                HideHighlighting();
            }
        }

        private void UpdateStoryboards()
        {
            _showHighlightStoryboard = GetStoryboard(ShowStoryboardName);
            _hideHighlightStoryboard = GetStoryboard(HideStoryboardName);
            _resetHighlightStoryboard = GetStoryboard(ResetStoryboardName);
        }

        private void ShowHighlighting()
        {
            Play(_showHighlightStoryboard);
        }

        private void HideHighlighting()
        {
            Play(_hideHighlightStoryboard);
        }

        private void ResetHighlighting()
        {
            Play(_resetHighlightStoryboard);
        }

        private void Play(Storyboard storyboard)
        {
            var frameworkElement = AssociatedObject;

            // The comparison is by reference, so a show that follows a show is skipped while the
            // first animation keeps running.
            if (_lastRanStoryboard == storyboard)
            {
                return;
            }

            // A missing storyboard is ignored and does not replace _lastRanStoryboard, so the
            // previous one still counts as the last one run.
            if (storyboard is not null)
            {
                _lastRanStoryboard = storyboard;
                // Passing the element makes the storyboard resolve its target names within that
                // element's scope.
                storyboard.Begin(frameworkElement);
            }
        }

        private Storyboard GetStoryboard(string storyboardName)
        {
            // A blank name turns that transition off, because Play skips null storyboards.
            if (string.IsNullOrWhiteSpace(storyboardName))
            {
                return null;
            }

            // A missing resource and a resource that is not a Storyboard both give null.
            return AssociatedObject?.TryFindResource(storyboardName) as Storyboard;
        }
    }
}
