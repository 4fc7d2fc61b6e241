/*
 * Maps an input field info to the matching field class by its runtime type, with one method for
 * MSI installers and one for executable installers. An info type that is not listed raises
 * InvalidOperationException, so a new field info type needs its own branch here.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.Installation.Features;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class FieldFactory
    {
        /// <summary>
        /// Checks run in order and the first match returns, so if one info type derives from
        /// another, the more derived check must come first. Only the feature-set field receives the
        /// product code.
        /// </summary>
        public static Field CreateMsiField(InputFieldInfo fieldInfo, Guid productCode, IDictionary<string, string> additionalParameteres)
        {
            if (fieldInfo is ReportServerConfigurationFieldInfo)
            {
                return new ReportServerConfigurationField(fieldInfo as ReportServerConfigurationFieldInfo);
            }

            if (fieldInfo is SelectionInputFieldInfo)
            {
                return new SelectionField(fieldInfo as SelectionInputFieldInfo);
            }

            if (fieldInfo is SqlServerInputFieldInfo)
            {
                return new SqlServerField(fieldInfo as SqlServerInputFieldInfo);
            }

            if (fieldInfo is InstallLocationFieldInfo)
            {
                return new InstallLocationField(fieldInfo as InstallLocationFieldInfo);
            }

            if (fieldInfo is FeatureSetFieldInfo)
            {
                return new FeatureSetField(fieldInfo as FeatureSetFieldInfo, productCode);
            }

            if (fieldInfo is LoadTestFieldInfo)
            {
                return new LoadTestField(fieldInfo as LoadTestFieldInfo);
            }

            throw new InvalidOperationException(); 
        }

        /// <summary>
        /// Executable installers accept only SQL Server installation field infos; anything else
        /// throws.
        /// </summary>
        public static Field CreateExeField(InputFieldInfo fieldInfo)
        {
            if (fieldInfo is SqlServerInstallationInputFieldInfo)
            {
                return new SqlServerInstallationField(fieldInfo as SqlServerInstallationInputFieldInfo);
            }

            throw new InvalidOperationException();
        }
    }
}
