/*
 * Gives the display order of a setup field. An install-location field comes first (1) and an SQL
 * Server field second (2). Any other field type throws NotSupportedException naming its type.
 */
using System;
using Telerik.CommonInstaller.Application.DataModel.Fields;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public class FieldOrderHelper
    {
        public static int GetOrder(Field field)
        {
            if (field is InstallLocationField)
            {
                return 1;
            }

            if (field is SqlServerField)
            {
                return 2;
            }

            throw new NotSupportedException(string.Format("Field {0} is not supported", field.GetType()));
        }
    }
}
