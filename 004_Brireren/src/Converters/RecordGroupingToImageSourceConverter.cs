/*
 * Maps a record grouping to its icon. The three icons are built once, in the static constructor,
 * from EltaRa glyph names through FontImage, and every converter instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Catel.MVVM.Converters;
using Brireren.Fonts;
using Orc.Theming;

namespace Brireren.Converters
{
    public class RecordGroupingToImageSourceConverter : ValueConverterBase<RecordGrouping>
    {
        #region Fields
        private static readonly Dictionary<RecordGrouping, ImageSource> Images;
        #endregion

        #region Constructors
        static RecordGroupingToImageSourceConverter()
        {
            Images = new Dictionary<RecordGrouping, ImageSource>();
            Images[RecordGrouping.None] = GetImage(EltaRa.GroupByNothing);
            Images[RecordGrouping.Type] = GetImage(EltaRa.GroupByT);
            Images[RecordGrouping.Category] = GetImage(EltaRa.GroupByLabel);
        }
        #endregion

        #region Methods
        protected override object Convert(RecordGrouping value, Type targetType, object parameter)
        {
            // A grouping with no entry, meaning anything other than None, Type or Category, makes
            // the indexer throw KeyNotFoundException.
            return Images[value];
        }

        private static ImageSource GetImage(string imageName)
        {
            var image = new FontImage(imageName);
            return image.GetImageSource();
        }
        #endregion
    }
}
