/*
 * Holds the width and height entered in the custom window size dialog, defaulting to 1280 by 720,
 * and checks them against inclusive pixel limits. ResizeWindowCustomAsync reads both values after
 * the dialog returns true.
 */
using System.Collections.Generic;
using Catel.Data;
using Catel.MVVM;

namespace Brireren.ViewModels
{
    public class CustomWindowSizeViewModel : ViewModelBase
    {
        #region Constants
        private static readonly int MinHeight = 360;
        private static readonly int MinWidth = 480;
        private static readonly int MaxHeight = 4096;
        private static readonly int MaxWidth = 8192;
        #endregion

        #region Constructors
        public CustomWindowSizeViewModel()
            : base()
        {
            // Errors stay hidden while the user types and appear on the first save attempt.
            DeferValidationUntilFirstSaveCall = true;

            Width = 1280;
            Height = 720;
            Title = "Custom size";
        }
        #endregion

        #region Properties
        public int? Height
        {
            get { return GetValue<int?>(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public static readonly PropertyData HeightProperty = RegisterProperty(nameof(Height), typeof(int?), null);

        public int? Width
        {
            get { return GetValue<int?>(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public static readonly PropertyData WidthProperty = RegisterProperty(nameof(Width), typeof(int?), null);
        #endregion

        protected override void ValidateFields(List<IFieldValidationResult> validationResults)
        {
            // Empty values fail as well as out-of-range ones. The bounds are inclusive, so 480 and
            // 8192 pass while 479 or 8193 give an error.
            if (!Width.HasValue || Width < MinWidth || Width > MaxWidth)
            {
                validationResults.Add(FieldValidationResult.CreateError(nameof(Width), $"Width must be in range <{MinWidth}, {MaxWidth}>"));
            }

            // Height allows 360 to 4096 inclusive; for example, 300 is rejected and 360 is
            // accepted.
            if (!Height.HasValue || Height < MinHeight || Height > MaxHeight)
            {
                validationResults.Add(FieldValidationResult.CreateError(nameof(Height), $"Height must be in range <{MinHeight}, {MaxHeight}>"));
            }

            base.ValidateFields(validationResults);
        }
    }
}
