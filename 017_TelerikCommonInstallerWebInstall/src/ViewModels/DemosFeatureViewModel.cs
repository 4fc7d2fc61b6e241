/*
 * Feature view model for a demo. When the product declares any SqlServerField among its install
 * fields, it wraps those fields in a SqlServerFieldViewModel and keeps
 * IsSqlServerConfigurationRequired equal to the feature's selection. Otherwise
 * SqlServerFieldViewModel stays null.
 */
namespace Telerik.CommonInstaller.WebInstaller.ViewModels
{
    using System.Linq;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;
    using Telerik.CommonInstaller.Application.DataModel;
    using Telerik.CommonInstaller.Application.DataModel.Features;
    using Telerik.CommonInstaller.Application.DataModel.Fields;

    public class DemosFeatureViewModel : FeatureViewModel
    {
        public DemosFeatureViewModel(ProductVersion product, VisibleFeature feature)
            : base(feature)
        {
            // Must be set before InitializeSqlServerFieldViewModel, because that method checks it.
            this.RequiresSqlServer = product.InstallFields.Any(x => x is SqlServerField);
            this.InitializeSqlServerFieldViewModel(product);
        }

        public bool RequiresSqlServer { get; private set; }

        public SqlServerFieldViewModel SqlServerFieldViewModel { get; private set; }

        private void InitializeSqlServerFieldViewModel(ProductVersion product)
        {
            if (this.RequiresSqlServer)
            {
                var sqlFields = product.InstallFields.Where(x => x is SqlServerField).Select(x => x as SqlServerField);
                this.SqlServerFieldViewModel = new SqlServerFieldViewModel(sqlFields);
                // Copied once here and again on every SelectionChanged, so a selected feature
                // requires SQL Server configuration and an unselected one does not.
                this.SqlServerFieldViewModel.IsSqlServerConfigurationRequired = this.IsSelected;
                this.SelectionChanged += (o, p) =>
                {
                    this.SqlServerFieldViewModel.IsSqlServerConfigurationRequired = this.IsSelected;
                };
            }
        }
    }
}
