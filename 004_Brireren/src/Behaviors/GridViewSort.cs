/*
 * The property a GridView column sorts and is named by, set on the column as an attached property
 * (GridViewSort.PropertyName) where the column has no display binding.
 */
namespace Brireren.Behaviors
{
    using System.Windows;

    public static class GridViewSort
    {
        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.RegisterAttached(
            "PropertyName", typeof(string), typeof(GridViewSort), new PropertyMetadata(null));

        public static string GetPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(PropertyNameProperty);
        }

        public static void SetPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(PropertyNameProperty, value);
        }
    }
}
