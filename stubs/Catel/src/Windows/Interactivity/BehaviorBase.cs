// Stand-in for Catel's behavior base (Catel.Windows.Interactivity), written for this project; holds only the members the project calls.
// Attach hooks the element's Loaded/Unloaded events and calls the On...Loaded/Unloaded overrides. A freezable, so that in
// Interaction.Behaviors its bindings resolve against the element's data context.
using System.Windows;

namespace Catel.Windows.Interactivity
{
    public abstract class BehaviorBase<T> : Freezable, IBehavior
        where T : FrameworkElement
    {
        public T AssociatedObject { get; private set; }

        /// <summary>
        /// True from the associated object's Loaded until its Unloaded (or until detached).
        /// </summary>
        protected bool IsAssociatedObjectLoaded { get; private set; }

        public void Attach(T associatedObject)
        {
            Argument.IsNotNull(nameof(associatedObject), associatedObject);

            AssociatedObject = associatedObject;
            associatedObject.Loaded += OnLoaded;
            associatedObject.Unloaded += OnUnloaded;

            if (associatedObject.IsLoaded)
            {
                IsAssociatedObjectLoaded = true;
                OnAssociatedObjectLoaded();
            }
        }

        void IBehavior.Attach(DependencyObject associatedObject) => Attach((T)associatedObject);

        public void Detach()
        {
            var associatedObject = AssociatedObject;
            if (associatedObject is null)
            {
                return;
            }

            associatedObject.Loaded -= OnLoaded;
            associatedObject.Unloaded -= OnUnloaded;
            AssociatedObject = null;
            IsAssociatedObjectLoaded = false;
        }

        protected override Freezable CreateInstanceCore() => (Freezable)System.Activator.CreateInstance(GetType());

        // A behaviour holds its element and handlers: it is never frozen, nor shared between elements.
        protected override bool FreezeCore(bool isChecking) => false;

        protected virtual void OnAssociatedObjectLoaded()
        {
        }

        protected virtual void OnAssociatedObjectUnloaded()
        {
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            IsAssociatedObjectLoaded = true;
            OnAssociatedObjectLoaded();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            IsAssociatedObjectLoaded = false;
            OnAssociatedObjectUnloaded();
        }
    }
}
