/*
 * Appends items to a list only when no equal item is already present. Equality uses Equals in a
 * linear scan, so adding n items costs up to n passes over the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public static class ListExtensions
    {
        /// <summary>
        /// Duplicates inside the range are dropped too, because each add sees the items added
        /// before it.
        /// </summary>
        public static void AddIfNotPresent<T>(this IList<T> sequence, IEnumerable<T> range)
        {
            foreach (var item in range)
            {
                sequence.AddIfNotPresent(item);
            }
        }

        public static void AddIfNotPresent<T>(this IList<T> sequence, T item)
        {
            if (sequence.Any(x => x.Equals(item)))
            {
                return;
            }

            sequence.Add(item);
        }
    }
}
