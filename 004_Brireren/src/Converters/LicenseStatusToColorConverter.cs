/*
 * Picks the status brush for a licence: green when active, red when expired, orange when out of
 * credits, orange-red when an upgrade is possible, and gold when no licence is found. Any other
 * status throws ArgumentOutOfRangeException, so a new status must be added here.
 */
using System;
using System.Windows.Media;
using Catel.MVVM.Converters;
using Brireren.Licensing;

namespace Brireren.Converters
{
    public class LicenseStatusToColorConverter : ValueConverterBase<LicenseStatus>
    {
        #region Methods
        protected override object Convert(LicenseStatus value, Type targetType, object parameter)
        {
            return value switch
            {
                LicenseStatus.Active => Brushes.LimeGreen,
                LicenseStatus.Expired => Brushes.Red,
                LicenseStatus.OutOfCredits => Brushes.Orange,
                LicenseStatus.UpgradePossible => Brushes.OrangeRed,
                LicenseStatus.NoLicenseFound => Brushes.Gold,
                _ => throw new ArgumentOutOfRangeException(nameof(value)),
            };
        }
        #endregion
    }
}
