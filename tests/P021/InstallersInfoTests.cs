/*
 * Deserializes one InstallersInfo document with XmlSerializer and runs Initialize, which turns the
 * ids in the XML into references to the objects they name. The tests check those references by
 * identity. The second test feeds release-file metadata to GetInstallerInfo and checks the
 * installer it builds against the same loaded configuration.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Telerik.CommonInstaller.DataModels;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.Installation.Features;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P021
{
    public class InstallersInfoTests
    {
        /// <summary>
        /// The ids cross-reference each other: notBoth negates both, and both ANDs vs and net.
        /// Packages, prerequisites, additional software, features and post-install actions all
        /// point at detections, packages or fields by id.
        /// </summary>
        private const string Configuration = @"<InstallersInfo>
  <RetryCount>2</RetryCount>
  <Detections>
    <FileSystem Id='vs' />
    <Registry Id='net' />
    <AndList Id='both'><DetectionRef Id='vs' /><DetectionRef Id='net' /></AndList>
    <Not Id='notBoth'><DetectionRef Id='both' /></Not>
  </Detections>
  <GlobalFeatures>
    <GlobalFeature Id='docs' ShouldPreselect='true'><RequiredCondition Id='vs' /><PreselectCondition Id='net' /></GlobalFeature>
  </GlobalFeatures>
  <InputFields>
    <InstallLocationInput Id='location' />
    <InstallLocationInput Id='webSite' />
    <FeatureSetInput Id='features'><FeatureSet>
      <Feature FeatureId='core' PreselectCondition='both'><Feature FeatureId='help' GlobalFeatureId='docs' /></Feature>
    </FeatureSet></FeatureSetInput>
  </InputFields>
  <Installers>
    <Msi Id='ui'><RequiredCondition Id='net' /><BlockingCondition Id='notBoth' />
      <Prerequisites><Package Id='runtime' /></Prerequisites><InputFields><InputField Id='location' /></InputFields></Msi>
    <Exe Id='setup'><DetectionRef Id='net' /></Exe>
  </Installers>
  <Packages>
    <Package Id='uiPackage' InstallerRef='ui' />
    <Package Id='setupPackage' InstallerRef='setup' />
  </Packages>
  <Prerequisites><Prerequisite Id='runtime' Installer='setupPackage' PrerequisiteCondition='vs' /></Prerequisites>
  <AdditionalSoftwareList><SqlServerAdditionalSoftware Id='sql' Package='setupPackage' Condition='net' /></AdditionalSoftwareList>
  <PostInstallActions><StartProcessActionInfo Id='open' InputField='webSite' /></PostInstallActions>
  <InstallerTimeEstimates><InstallerTimeEstimate Id='slow' PartialEstimate='50' /></InstallerTimeEstimates>
</InstallersInfo>";

        /// <summary>
        /// Every test works on an object that is already initialized, since the reference
        /// assertions check what Initialize resolves.
        /// </summary>
        private static InstallersInfo Load()
        {
            var info = (InstallersInfo)new XmlSerializer(typeof(InstallersInfo)).Deserialize(new StringReader(Configuration));
            info.Initialize();
            return info;
        }

        [Fact]
        public void InitializeLinksEveryReferenceToWhatItNames()
        {
            var info = Load();
            var detection = info.Detections.ToDictionary(d => d.Id);
            // Installers keep document order, with the Msi first and the Exe second.
            var ui = info.Installers[0];
            var setup = (ExeInstallerInfo)info.Installers[1];

            // An AndList keeps its referenced detections in document order.
            Assert.Equal(new[] { detection["vs"], detection["net"] }, ((AndListDetectionInfo)detection["both"]).DetectionList);
            Assert.Same(detection["both"], ((NotDetectionInfo)detection["notBoth"]).Detection);
            Assert.Same(detection["net"], ui.RequiredCondition);
            Assert.Same(detection["notBoth"], ui.BlockingCondition);
            // The Msi's one input field is the location field, the first entry in InputFields.
            Assert.Same(info.InputFields[0], ui.InputFields.Single());
            Assert.Same(info.Prerequisites[0], ui.Prerequisites.Single());
            Assert.Same(detection["net"], setup.DetectionInfo);
            // Each package's InstallerRef resolves to the installer object, and the prerequisite's
            // Installer attribute resolves to the package.
            Assert.Same(setup, info.InstallPackages[1].Installer);
            Assert.Same(info.InstallPackages[1], info.Prerequisites[0].InstallPackage);
            Assert.Same(detection["vs"], info.Prerequisites[0].PrerequisiteCondition);
            Assert.Same(info.InstallPackages[1], info.AdditionalSoftwareList[0].Package);
            Assert.Same(detection["net"], info.AdditionalSoftwareList[0].Condition);

            // A feature's own condition stays; a nested one takes what its global feature sets.
            var core = ((FeatureSetFieldInfo)info.InputFields[2]).FeatureSetInfo.FeatureInfos[0];
            // help sets no conditions of its own and is linked only to the docs global feature.
            var help = core.FeatureInfos[0];
            // core's own PreselectCondition, both, stays in place.
            Assert.Same(detection["both"], core.PreselectCondition);
            Assert.Same(detection["vs"], help.RequiredCondition);
            Assert.Same(detection["net"], help.PreselectCondition);
            // ShouldPreselect is taken from the global feature as well.
            Assert.True(help.ShouldPreselect);
        }

        [Fact]
        public void ReleaseFileMetadataBecomesAnInstallerLinkedToTheConfiguration()
        {
            var info = Load();
            // The unknown prerequisite id has no match and is dropped without an error, as the
            // single-prerequisite assertion shows.
            const string metadata = @"<Msi Name='Sample Controls' SupportsSemanticParallelMajorVersions='true' VersionString='2024.1.130'
  ProductCode='11111111-2222-3333-4444-555555555555' RequiredSpaceEstimate='1572864' TimeEstimateId='slow'>
  <RequiredConditionRef>vs</RequiredConditionRef>
  <Prerequisites><Id>runtime</Id><Id>unknown</Id></Prerequisites>
  <InputFields><Id>location</Id></InputFields>
  <AdditionalSoftware><Id>sql</Id></AdditionalSoftware>
  <PostInstallActions><Id>open</Id></PostInstallActions>
</Msi>";

            var installer = info.GetInstallerInfo(metadata);

            // SupportsSemanticParallelMajorVersions set to true selects the
            // SemanticParallelMajorVersions strategy.
            Assert.Equal(UpgradeStrategy.SemanticParallelMajorVersions, installer.UpgradeStrategy);
            // VersionString 2024.1.130 is parsed into a three-part Version.
            Assert.Equal(new Version(2024, 1, 130), installer.Version);
            // 1572864 is 1.5 × 1024 × 1024, so the estimate arrives divided by 1024 twice.
            Assert.Equal(1.5, installer.RequiredSpaceEstimate);
            // TimeEstimateId slow resolves to the estimate with that id, the only one configured.
            Assert.Same(info.InstallerTimeEstimates[0], installer.TimeEstimate);
            Assert.Same(info.Detections[0], installer.RequiredCondition);
            // The metadata names no blocking condition, so none is set.
            Assert.Null(installer.BlockingCondition);
            Assert.Same(info.Prerequisites[0], installer.Prerequisites.Single());
            Assert.Same(info.AdditionalSoftwareList[0], installer.AdditionalSoftwareInfos.Single());
            Assert.Same(info.PostInstallActions[0], installer.PostInstallActions.Single());
            // The field the post-install action asks for comes with the referenced one.
            Assert.Equal(new[] { "location", "webSite" }, installer.InputFields.Select(f => f.Id));
        }
    }
}
