/*
 * Tree node for log error classification: the regex patterns that identify it, optional narrower
 * subcategories, and the overview and solution text it reports.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.ErrorLogAnalysis.DataModels
{
    public class ErrorCategory
    {
        public string Name { get; set; }

        public List<ErrorCategory> SubErrorCategories { get; set; }

        public List<string> ErrorStrings { get; set; }

        public string ErrorOverview { get; set; }

        public string Solution { get; set; }
    }
}
