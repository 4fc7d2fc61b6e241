using System;
using System.IO;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Fields;
using Telerik.CommonInstaller.Application.Helpers;
using Telerik.CommonInstaller.DataModels.Installation;
using Xunit;
using Release = Telerik.CommonInstaller.Tests.P018.Catalogue.Release;

namespace Telerik.CommonInstaller.Tests.P018
{
    // The input fields an installer's configuration names, as the field repository makes them for the product pages:
    // the install location checked and handed to the installer with the chosen features; the SQL Server fields, whose
    // server cannot be had here, failing their connection check; SQL Server's own setup refusing missing values.
    [Collection(Services.ServicesStandIn.Collection)]
    public class FieldTests
    {
        [Fact]
        public void FieldsGiveTheirValuesToTheInstallerAndRefuseWhatTheyCannotTake()
        {
            var release = new Release("REPORTS", "1.0.0", "Free", DateTime.Today, inputFields: Configured.Fields);
            Catalogue.Write(new string[0], release);
            var product = Configured.Product(release);
            string folder = Path.Combine(Path.GetTempPath(), "Progress");

            Assert.True(PathValidator.IsPathValid(folder));
            Assert.False(PathValidator.IsPathValid(Path.Combine("relative", "Progress")));
            Assert.False(PathValidator.IsPathValid(string.Empty));
            product.InstallFields.OfType<InstallLocationField>().Single().InstallLocation = folder;
            Assert.Equal(new[] { "INSTALLDIR=\"" + folder + "\"", "ADDLOCAL=Core" }, product.InstallFields.Take(2).Select(f => f.GetArguments()));

            var database = product.InstallFields.OfType<SqlServerField>().Single();
            // The server the field page proposes when the registry lists none; no SQL Server answers here.
            database.SqlServerConnectionInfo.SqlServer = SqlServerInstanceLister.LocalMachineName;
            var outcome = new SqlServerInteractionValidator().TestConnection(database.SqlServerConnectionInfo);
            Assert.False(outcome.Success);
            Assert.False(string.IsNullOrEmpty(outcome.ExceptionMessage));
            Assert.Equal("The demos need a SQL Server.", database.ValidationErrorMessage);

            var sqlServerSetup = (SqlServerInstallationField)FieldFactory.CreateExeField(new SqlServerInstallationInputFieldInfo());
            Assert.Throws<ArgumentException>(() => sqlServerSetup.GetArguments());
            sqlServerSetup.InstanceName = "DEMOS";
            sqlServerSetup.UseCustomAccount = true;
            Assert.Throws<ArgumentException>(() => sqlServerSetup.GetArguments());
            sqlServerSetup.Domain = "OFFICE";
            sqlServerSetup.Username = "builder";
            Assert.EndsWith("/INSTANCENAME=DEMOS /SQLSYSADMINACCOUNTS=\"OFFICE\\builder\"", sqlServerSetup.GetArguments());
        }
    }
}
