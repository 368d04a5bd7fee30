/*
 * Turns a tree level into a left margin of 19 units per level.
 */
using System;
using System.Windows;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    public class LevelToIndentConverter : ValueConverterBase<int>
    {
        #region Constants
        public const double IndentSize = 19.0;
        #endregion

        #region Methods
        protected override object Convert(int value, Type targetType, object parameter)
        {
            // Level 2 gives a left margin of 38; a negative level would give a negative margin, so
            // it is clamped to 0.
            var indent = value * IndentSize;
            if (indent < 0)
            {
                indent = 0;
            }

            return new Thickness(indent, 0, 0, 0);
        }
        #endregion
    }
}
