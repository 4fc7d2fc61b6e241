/*
 * The accent colour of a product collection, which the programs' windows paint with (the
 * CollectionColorBrush resource): the collection's "CollectionColor" additional info (a colour
 * such as #FF2A7AB0 or a colour name), else the default.
 */
using System;
using System.Windows.Media;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class CollectionColorHelper
    {
        private const string CollectionColorKey = "CollectionColor";

        private static readonly Color DefaultCollectionColor = Color.FromRgb(0x2A, 0x7A, 0xB0);

        public Color GetCollectionColor(ProductCollection collection)
        {
            string colorText;
            if (collection.AdditionalInfo == null || !collection.AdditionalInfo.TryGetValue(CollectionColorKey, out colorText))
            {
                return DefaultCollectionColor;
            }

            try
            {
                return (Color)ColorConverter.ConvertFromString(colorText);
            }
            catch (FormatException)
            {
                return DefaultCollectionColor;
            }
        }
    }
}
