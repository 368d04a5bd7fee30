// Stand-in for the attached behaviour collection that Catel's interactivity offers, written for this
// project: Interaction.Behaviors in markup attaches each behaviour to the element that holds the list.
using System.Collections.ObjectModel;
using System.Windows;

namespace Catel.Windows.Interactivity
{
    public interface IBehavior
    {
        void Attach(DependencyObject associatedObject);

        void Detach();
    }

    public class BehaviorCollection : Collection<IBehavior>
    {
        private readonly DependencyObject _associatedObject;

        public BehaviorCollection(DependencyObject associatedObject)
        {
            _associatedObject = associatedObject;
        }

        protected override void InsertItem(int index, IBehavior item)
        {
            base.InsertItem(index, item);
            item.Attach(_associatedObject);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }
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
