/*
 * Contract for parsing version strings and picking the highest version from a list of them.
 */
using System;
using System.Collections.Generic;

namespace Telerik.CommonInstaller.Detection.Helpers
{
    internal interface IVersionOperator
    {
        Version GetLatestSemanticVersion(IList<string> versions);

        bool TryParse(string input, out Version result);
    }
}
