// Stand-in for Catel's UpdatableMarkupExtension (Catel.Windows.Markup), written for this project; holds only the members the project calls.
// Remembers the target of the markup extension so that UpdateValue can set a freshly provided value later.
using System;
using System.Windows;
using System.Windows.Markup;

namespace Catel.Windows.Markup
{
    public abstract class UpdatableMarkupExtension : MarkupExtension
    {
        protected object TargetObject { get; private set; }

        protected object TargetProperty { get; private set; }

        public sealed override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider?.GetService(typeof(IProvideValueTarget)) is IProvideValueTarget target)
            {
                TargetObject = target.TargetObject;
                TargetProperty = target.TargetProperty;
            }

            return ProvideDynamicValue(serviceProvider);
        }

        protected abstract object ProvideDynamicValue(IServiceProvider serviceProvider);

        protected void UpdateValue()
        {
            var value = ProvideDynamicValue(null);
            if (TargetObject is DependencyObject dependencyObject && TargetProperty is DependencyProperty dependencyProperty)
            {
                dependencyObject.SetValue(dependencyProperty, value);
            }
            else if (TargetObject is not null && TargetProperty is System.Reflection.PropertyInfo propertyInfo)
            {
                propertyInfo.SetValue(TargetObject, value);
            }
        }
    }
}
