/*
 * Holds the layout settings for one attribute in the record detail view: visibility, position and
 * category. It can be copied through ICloneable.
 */
namespace Brireren
{
    using Catel.Data;
    using Brireren.Data;
    using System;

    /// <summary>
    /// The values live in Catel's registered property store, so assignments raise change
    /// notification.
    /// </summary>
    public class RecordDetailItemSettings : ModelBase, IArrangable, ICloneable
    {
        public RecordDetailItemSettings()
        {
        }

        /// <summary>
        /// Used only by Clone. It copies the four settings value by value into a fresh model. A
        /// newly added setting must also be copied here, or clones lose it.
        /// </summary>
        private RecordDetailItemSettings(RecordDetailItemSettings original)
        {
            AttributeName = original.AttributeName;
            IsVisible = original.IsVisible;
            Position = original.Position;
            Category = original.Category;
        }

        public static readonly PropertyData AttributeNameProperty = RegisterProperty("AttributeName", typeof(string));
        public string AttributeName
        {
            get { return GetValue<string>(AttributeNameProperty); }
            set { SetValue(AttributeNameProperty, value); }
        }

        public static readonly PropertyData IsVisibleProperty = RegisterProperty("IsVisible", typeof(bool));
        /// <summary>
        /// Gets whether item should be visible in the record detail view
        /// </summary>
        public bool IsVisible
        {
            get { return GetValue<bool>(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public static readonly PropertyData PositionProperty = RegisterProperty("Position", typeof(int));
        /// <summary>
        /// Gets item position in record detail view
        /// </summary>
        public int Position
        {
            get { return GetValue<int>(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static readonly PropertyData CategoryProperty = RegisterProperty("Category", typeof(string));
        /// <summary>
        /// Gets item category to allow for grouping
        /// </summary>
        public string Category
        {
            get { return GetValue<string>(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        public override string ToString()
        {
            // Joins the values with pipes in the order position, name, category and visibility.
            // For example, position 2, "Age", "Person" and true give "2|Age|Person|True".
            return $"{Position}|{AttributeName}|{Category}|{IsVisible}";
        }

        /// <summary>
        /// Returns a new, separate model, so changing the copy leaves the original untouched.
        /// </summary>
        public object Clone()
        {
            return new RecordDetailItemSettings(this);
        }
    }
}
