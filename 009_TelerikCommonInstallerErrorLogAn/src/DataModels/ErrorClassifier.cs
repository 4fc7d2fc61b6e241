/*
 * Wraps the top-level list of error categories in one object.
 */
using System.Collections.Generic;

namespace Telerik.CommonInstaller.ErrorLogAnalysis.DataModels
{
    public class ErrorClassifier
    {
        public List<ErrorCategory> ErrorCategories { get; set; }
    }
}
