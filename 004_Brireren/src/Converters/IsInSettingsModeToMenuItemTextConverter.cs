/*
 * Picks the settings menu item text: false, outside settings mode, gives the show text, and true
 * gives the hide text.
 */
using System;
using Catel.MVVM.Converters;

namespace Brireren.Converters
{
    internal class IsInSettingsModeToMenuItemTextConverter : ValueConverterBase<bool>
    {
        #region Methods
        protected override object Convert(bool value, Type targetType, object parameter)
        {
            if (!value)
            {
                return "Show setting";
            }

            return "Hide settings";
        }
        #endregion
    }
}
