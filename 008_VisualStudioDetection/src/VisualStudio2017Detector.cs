/*
 * Finds Visual Studio installations through the setup configuration COM API and turns each setup
 * instance into a VisualStudioInfo snapshot. Both public methods first call GetSetupConfiguration,
 * which yields null when the COM class is not registered. In that case listing returns an empty
 * list and the current-process lookup returns null. GetVisualStudioInfo reads identity, version,
 * product and package data, and derives Sku and IsPreview from them.
 */
using Microsoft.VisualStudio.Setup.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace VisualStudioDetection
{
    public partial class VisualStudio2017Detector : IVisualStudio2017Detector
    {
        /// <summary>
        /// HRESULT for a COM class that is not registered; GetSetupConfiguration turns it into a
        /// null configuration instead of letting it throw.
        /// </summary>
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        /// <summary>
        /// HRESULT returned when the current process does not belong to any installation.
        /// </summary>
        private const int E_NOTFOUND = unchecked((int)0x80070490);

        private const string SkuDelimiterSymbol = ".";
        private const string PreviewString = "preview";

        public IList<IVisualStudioInfo> GetVisualStudioInfos()
        {
            var setupConfig = GetSetupConfiguration();
            if (setupConfig == null)
            {
                return new List<IVisualStudioInfo>();
            }

            var enumInstances = setupConfig.EnumAllInstances();
            int fetched;
            // Next is asked for one instance per call into a one-slot array, so each pass maps
            // instances[0]; the loop stops on the first call that fetches nothing.
            var setupInstances = 1;
            var instances = new ISetupInstance[setupInstances];
            var visualStudioInfoResult = new List<IVisualStudioInfo>();

            do
            {
                enumInstances.Next(setupInstances, instances, out fetched);

                if (fetched > 0)
                {
                    var visualStudioInfo = GetVisualStudioInfo(instances[0]);
                    visualStudioInfoResult.Add(visualStudioInfo);
                }
            }
            while (fetched > 0);

            return visualStudioInfoResult;
        }

        /// <summary>
        /// Returns null when no setup configuration exists, but returns an empty VisualStudioInfo
        /// with every property null when the process belongs to no installation; any other COM
        /// error propagates.
        /// </summary>
        public IVisualStudioInfo GetVisualStudioInfoForCurrentProcess()
        {
            var setupConfig = GetSetupConfiguration();
            if (setupConfig == null)
            {
                return null;
            }

            ISetupInstance instance;
            try
            {
                instance = setupConfig.GetInstanceForCurrentProcess();
            }
            catch (COMException e) when (e.ErrorCode == E_NOTFOUND)
            {
                instance = null;
            }
            return GetVisualStudioInfo(instance);
        }

        private ISetupConfiguration2 GetSetupConfiguration()
        {
            ISetupConfiguration setupConfiguration = null;
            try
            {
                setupConfiguration = InstantiateSetupConfiguration();
            }
            catch (COMException e) when (e.ErrorCode == REGDB_E_CLASSNOTREG)
            {
                // There is no Visual Studio with supported ToolsVersion of 15.0 installed.
                return null;
            }

            return (ISetupConfiguration2)setupConfiguration;
        }

        /// <summary>
        /// A null instance yields an empty info rather than null, so callers get a non-null result
        /// from this method even when no installation was found.
        /// </summary>
        private IVisualStudioInfo GetVisualStudioInfo(ISetupInstance instance)
        {
            if (instance == null)
            {
                return new VisualStudioInfo();
            }

            var instance2 = (ISetupInstance2)instance;
            var enginePath = instance2.GetEnginePath();
            var instanceId = instance2.GetInstanceId();
            var installationPath = instance2.GetInstallationPath();
            var installationName = instance2.GetInstallationName();
            var version = instance2.GetInstallationVersion();
            var productInfo = instance2.GetProduct();
            var sku = productInfo == null ? string.Empty : GetSku(productInfo);
            var productId = productInfo == null ? string.Empty : productInfo.GetId();
            // IsPreview is computed before a null name is replaced, so a null name gives IsPreview
            // null while InstallationName is stored as an empty string.
            var isPreview = CheckIsPreview(installationName);
            if (installationName == null)
            {
                installationName = string.Empty;
            }
            var instancePackages = instance2.GetPackages();
            // Null packages stay null in InstalledPackages, which keeps them distinct from an
            // instance with an empty package list.
            if (instancePackages == null)
            {
                return new VisualStudioInfo
                {
                    EnginePath = enginePath,
                    InstanceId = instanceId,
                    InstallationName = installationName,
                    InstallationPath = installationPath,
                    InstallationVersion = version,
                    Sku = sku,
                    ProductId = productId,
                    InstalledPackages = null,
                    IsPreview = isPreview
                };
            }

            var instalallationPackages = instancePackages
                .Where(p => p != null)
                .Select(p => p.GetId())
                .ToList();
            return new VisualStudioInfo
            {
                EnginePath = enginePath,
                InstanceId = instanceId,
                InstallationName = installationName,
                InstallationPath = installationPath,
                InstallationVersion = version,
                Sku = sku,
                ProductId = productId,
                InstalledPackages = instalallationPackages,
                IsPreview = isPreview
            };
        }

        /// <summary>
        /// Keeps the text after the last dot, so an id of "a.b.Enterprise" gives "Enterprise". With
        /// no dot, LastIndexOf returns -1, the start index becomes 0, and the whole id is returned.
        /// </summary>
        private string GetSku(ISetupPackageReference product)
        {
            var productId = product.GetId();
            var skuDelimiterSymbolIndex = productId.LastIndexOf(SkuDelimiterSymbol, StringComparison.InvariantCulture);
            return productId.Substring(skuDelimiterSymbolIndex + 1);
        }

        /// <summary>
        /// A null or empty name gives null (unknown). Otherwise the result is true when "preview"
        /// appears in any case, so "Community Preview" gives true and "Community" gives false.
        /// </summary>
        private bool? CheckIsPreview(string instanceInstallationName)
        {
            return string.IsNullOrEmpty(instanceInstallationName) ? (bool?)null : instanceInstallationName.IndexOf(PreviewString, 0, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
