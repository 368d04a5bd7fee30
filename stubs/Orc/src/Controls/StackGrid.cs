// Stand-in for Orc.Controls' StackGrid, written for this project; holds only the members the project calls.
// A grid that places its children in order, row by row, over its column definitions (one column without any);
// a child that already names its row or column keeps it.
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Orc.Controls
{
    public class StackGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var columns = System.Math.Max(1, ColumnDefinitions.Count);
            var index = 0;
            foreach (var child in Children.OfType<UIElement>())
            {
                if (child.ReadLocalValue(RowProperty) == DependencyProperty.UnsetValue && child.ReadLocalValue(ColumnProperty) == DependencyProperty.UnsetValue)
                {
                    SetRow(child, index / columns);
                    SetColumn(child, index % columns);
                }

                index += System.Math.Max(1, GetColumnSpan(child));
            }

            while (RowDefinitions.Count < (index + columns - 1) / columns)
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            return base.MeasureOverride(constraint);
        }
    }
}
