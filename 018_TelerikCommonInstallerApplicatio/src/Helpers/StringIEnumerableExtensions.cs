/*
 * Joins a sequence of strings with single spaces.
 */
namespace Telerik.CommonInstaller.Application.Helpers
{
    using System.Collections.Generic;
    using System.Text;

    public static class StringIEnumerableExtensions
    {
        public static string SpaceSeparatedConcat(this IEnumerable<string> strings)
        {
            StringBuilder concatedString = new StringBuilder();

            foreach (var s in strings)
            {
                concatedString.AppendFormat("{0} ", s);
            }

            // Trim removes the space added after the last item, so {"a", "b"} gives "a b" and an
            // empty sequence gives "".
            return concatedString.ToString().Trim();
        }
    }
}
