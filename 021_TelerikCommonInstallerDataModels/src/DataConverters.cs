/*
 * String extension methods that turn text into ProductType or DevelopmentStage values through one
 * shared parser.
 */
using System;

namespace Telerik.CommonInstaller.DataModels
{
    public static class DataConverters
    {
        public static ProductType ToProductTypes(this string productType)
        {
            return productType.ParseEnum<ProductType>();
        }

        public static DevelopmentStage ToDevelopmentStage(this string productType)
        {
            return productType.ParseEnum<DevelopmentStage>();
        }

        private static TEnum ParseEnum<TEnum>(this string value)
            where TEnum : struct, IConvertible
        {
            try
            {
                // Matching ignores case, so "Stage" and "stage" give the same member; Enum.Parse
                // also accepts numeric strings such as "7", even when no member has that value.
                return (TEnum)Enum.Parse(typeof(TEnum), value, true);
            }
            catch
            {
                // Any parse failure, including null, empty or unknown text, is rethrown as
                // NotSupportedException naming both the value and the target enum.
                throw new NotSupportedException(string.Format("Value: {0} can't be converted to type: {1}", value, typeof(TEnum).Name));
            }
        }
    }
}
