/*
 * LINQ queries that pick out, from a set of product actions, the products or install fields that
 * need particular setup steps. Install and update actions are considered in every query; modify
 * actions count only for the SQL Server lookups. Every result is lazy, so it is evaluated again on
 * each enumeration and reflects the actions' state at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.Actions;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.Application.DataModel.Fields;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
    public static class ProductActionsHelper
    {
        /// <summary>
        /// Extension method that flattens the install fields of every installed or updated product
        /// and keeps only location fields; for example, two products with one location field each
        /// yield two fields.
        /// </summary>
        public static IEnumerable<InstallLocationField> GetInstallLocationFields(
            this IEnumerable<InstallActionBase> productActions)
        {
            return productActions
                .Where(pa => pa is InstallAction || pa is UpdateAction)
                .SelectMany(p => p.Product.InstallFields)
                .Where(x => x is InstallLocationField)
                .Select(f => f as InstallLocationField);
        }

        /// <summary>
        /// Returns null when no install, update or modify action has a product with a SQL Server
        /// field.
        /// </summary>
        public static ProductVersion GetFirstOrDefaultProductVersionWithSqlServerField(IEnumerable<InstallActionBase> productActions)
        {
            return GetProductVersionsWithSqlServerField(productActions).FirstOrDefault();
        }

        /// <summary>
        /// Unlike the other queries, this one includes modify actions. There is no Distinct, so a
        /// product listed under two matching actions appears twice.
        /// </summary>
        public static IEnumerable<ProductVersion> GetProductVersionsWithSqlServerField(IEnumerable<InstallActionBase> productActions)
        {
            return productActions
                .Where(pa => pa is InstallAction || pa is UpdateAction || pa is ModifyAction)
                .Select(p => p.Product)
                .Where(p => p.InstallFields.Any(f => f is SqlServerField));
        }

        public static IEnumerable<ProductVersion> GetProductVersionsWithSrdSelectionField(IEnumerable<InstallActionBase> productActions)
        {
            return productActions
                .Where(pa => pa is InstallAction || pa is UpdateAction)
                .Select(p => p.Product)
                .Where(p => p.InstallFields.Any(f => f is SelectionField));
        }

        public static IEnumerable<ProductVersion> GetProductVersionsWithReportServerConfigurationField(IEnumerable<InstallActionBase> productActions)
        {
            return productActions
                .Where(pa => pa is InstallAction || pa is UpdateAction)
                .Select(p => p.Product)
                .Where(p => p.InstallFields.Any(f => f is ReportServerConfigurationField));
        }
    }
}
