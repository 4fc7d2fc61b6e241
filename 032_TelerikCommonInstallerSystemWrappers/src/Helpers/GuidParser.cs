using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.SystemWrappers.Helpers
{
    /// <summary>
    /// Reads the ids out of a separated list; what does not read as an id is left out.
    /// </summary>
    public class GuidParser
    {
        public ICollection<Guid> ParseAll(string values, char separator)
        {
            var result = new HashSet<Guid>();
            foreach (var value in values.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                Guid guid;
                if (Guid.TryParse(value.Trim(), out guid))
                {
                    result.Add(guid);
                }
            }

            return result;
        }
    }
}
