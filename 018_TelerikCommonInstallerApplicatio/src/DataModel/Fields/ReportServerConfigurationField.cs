/*
 * Renders the two 64-bit mode integers as installer property assignments through
 * ArgumentsContainer, each under the property name the field info supplies.
 */
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.Installation.Helpers;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class ReportServerConfigurationField : Field
    {
        public ReportServerConfigurationField(ReportServerConfigurationFieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public int ServiceMode64Bit { get; set; }

        public int AppPoolMode64Bit { get; set; }

        public override string GetArguments()
        {
            var fieldInfo = (ReportServerConfigurationFieldInfo)FieldInfo;

            var argumentsContainer = new ArgumentsContainer();
            // The integers are written as decimal text, and a property whose name is missing from
            // the field info is left out entirely.
            TrySetValue(fieldInfo.ServiceModeProperty, ServiceMode64Bit.ToString(), argumentsContainer);
            TrySetValue(fieldInfo.AppPoolModeProperty, AppPoolMode64Bit.ToString(), argumentsContainer);
            return argumentsContainer.ToString();
        }

        private static void TrySetValue(string propertyName, string value, ArgumentsContainer container)
        {
            // Skipping empty names keeps an unconfigured property out of the arguments instead of
            // writing a nameless entry.
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }

            container[propertyName] = value;
        }
    }
}
