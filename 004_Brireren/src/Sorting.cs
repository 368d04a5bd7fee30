/*
 * Describes one sort rule: the target type, a property name, an integer Order and a
 * RecordSortingOrder value.
 */
using Catel.Data;

namespace Brireren
{
    using System;

    /// <summary>
    /// All four values go through Catel's registered property data, so changes raise notifications.
    /// No defaults are given, so until set, TargetType and PropertyName are null, Order is zero and
    /// SortingOrder is the enum's zero value. Each registered name must equal its property name.
    /// </summary>
    public class Sorting : ModelBase
    {
        public static readonly PropertyData TargetTypeProperty = RegisterProperty("TargetType", typeof(Type));
        public Type TargetType
        {
            get { return GetValue<Type>(TargetTypeProperty); }
            set { SetValue(TargetTypeProperty, value); }
        }

        public static readonly PropertyData PropertyNameProperty = RegisterProperty("PropertyName", typeof(string));
        public string PropertyName
        {
            get { return GetValue<string>(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        public static readonly PropertyData OrderProperty = RegisterProperty("Order", typeof(int));
        public int Order
        {
            get { return GetValue<int>(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        public static readonly PropertyData SortingOrderProperty = RegisterProperty("SortingOrder", typeof(RecordSortingOrder));
        public RecordSortingOrder SortingOrder
        {
            get { return GetValue<RecordSortingOrder>(SortingOrderProperty); }
            set { SetValue(SortingOrderProperty, value); }
        }
    }
}
