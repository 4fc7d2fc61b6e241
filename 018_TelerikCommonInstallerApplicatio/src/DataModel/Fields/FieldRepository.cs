/*
 * Caches the fields built for each installer info in a single process-wide instance and splits
 * them into install-time and post-install fields. On the first request for an installer info, its
 * fields are created through FieldFactory according to whether the info is an MSI or an executable
 * installer, turned into an array and stored. Later requests return the same field objects, so
 * values set on them persist between calls. Dictionary lookups use the installer info's own
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Interfaces;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class FieldRepository : IFieldRepository
    {
        /// <summary>
        /// Created once by the static constructor and exposed through Instance; the private
        /// constructor keeps other code from making further instances.
        /// </summary>
        private static readonly FieldRepository FieldRepositoryInstance;

        static FieldRepository()
        {
            FieldRepositoryInstance = new FieldRepository();
        }

        private readonly Dictionary<IInstallerInfo, IEnumerable<IField>> fieldDictionary =
            new Dictionary<IInstallerInfo, IEnumerable<IField>>();

        private FieldRepository()
        {
            fieldDictionary = new Dictionary<IInstallerInfo, IEnumerable<IField>>();
        }

        public static FieldRepository Instance
        {
            get { return FieldRepositoryInstance; }
        }

        public IEnumerable<IField> GetInstallFields(IInstallerInfo installerInfo)
        {
            // Fields implementing IPostInstallField are left out here and returned only by
            // GetPostInstallFields, so each cached field appears in exactly one of the two lists.
            return GetFields(installerInfo).Where(f => !(f is IPostInstallField));
        }

        public IEnumerable<IField> GetPostInstallFields(IInstallerInfo installerInfo)
        {
            return GetFields(installerInfo).Where(f => f is IPostInstallField);
        }

        private IEnumerable<IField> GetFields(IInstallerInfo installerInfo)
        {
            if (!fieldDictionary.ContainsKey(installerInfo))
            {
                fieldDictionary.Add(installerInfo, CreateInstallerFields(installerInfo));
            }

            return fieldDictionary[installerInfo];
        }

        private IEnumerable<IField> CreateInstallerFields(IInstallerInfo installerInfo)
        {
            if (installerInfo == null || fieldDictionary.ContainsKey(installerInfo))
            {
                return new IField[0];
            }

            if (installerInfo is IMsiInstallerInfo)
            {
                return CreateMsiInstallerFields((IMsiInstallerInfo) installerInfo);
            }

            if (installerInfo is IExeInstallerInfo)
            {
                return CreateExeInstallerFields((IExeInstallerInfo) installerInfo);
            }

            throw new ArgumentOutOfRangeException("installerInfo", "installerInfo must be either msiInstallerInfo or exeInstallerInfo");
        }

        private IEnumerable<IField> CreateMsiInstallerFields(IMsiInstallerInfo msiInstallerInfo)
        {
            // ToArray builds all fields at once, so the cache holds fixed instances rather than a
            // query that would create new fields on every enumeration.
            return msiInstallerInfo
                .InputFields
                .Select(fi => FieldFactory.CreateMsiField(fi, msiInstallerInfo.ProductCode, msiInstallerInfo.AdditionalParameters))
                .ToArray();
        }

        private IEnumerable<IField> CreateExeInstallerFields(IExeInstallerInfo exeInstallerInfo)
        {
            return exeInstallerInfo
                .InputFields
                .Select(fi => FieldFactory.CreateExeField(fi))
                .ToArray();
        }
    }
}
