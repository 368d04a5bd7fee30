// Stand-in for the attached behaviour collection that Catel's interactivity offers, written for this
// project: Interaction.Behaviors in markup attaches each behaviour to the element that holds the list.
// The list and the behaviours are freezables (never frozen) so that WPF gives them the element as inheritance
// context: bindings on a behaviour's properties resolve against the element's data context.
using System.Collections.Specialized;
using System.Windows;

namespace Catel.Windows.Interactivity
{
    public interface IBehavior
    {
        void Attach(DependencyObject associatedObject);

        void Detach();
    }

    public class BehaviorCollection : FreezableCollection<Freezable>
    {
        private readonly DependencyObject _associatedObject;

        public BehaviorCollection(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.OldItems ?? new Freezable[0])
            {
                (item as IBehavior)?.Detach();
            }

            foreach (var item in e.NewItems ?? new Freezable[0])
            {
                (item as IBehavior)?.Attach(_associatedObject);
            }
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection(null);

        protected override bool FreezeCore(bool isChecking) => false;
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors",
            typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors is null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }
}
