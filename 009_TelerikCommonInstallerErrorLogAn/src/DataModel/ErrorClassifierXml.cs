/*
 * Serializable root that maps an ErrorClassifier XML element to its list of categories.
 */
using Telerik.CommonInstaller.SystemWrappers;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telerik.CommonInstaller.ErrorLogAnalysis.DataModel
{
    [XmlRoot("ErrorClassifier")]
    public class ErrorClassifierXml
    {
        /// <summary>
        /// XmlSerializer reads this as an ErrorCategories element wrapping ErrorCategory items.
        /// </summary>
        public List<ErrorCategory> ErrorCategories { get; set; }
    }
}
