/*
 * Plain data holder with public settable properties, a shape XmlSerializer can fill.
 */
using System.Collections.Generic;
using Telerik.CommonInstaller.SystemWrappers;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ErrorLogAnalysis.DataModel
{
    public class ErrorCategory
    {
        public string Name { get; set; }

        /// <summary>
        /// Stays null until assigned; no default list is created here.
        /// </summary>
        public List<string> ErrorStrings { get; set; }

        public string ErrorOverview { get; set; }

        public string Solution { get; set; }
    }
}
