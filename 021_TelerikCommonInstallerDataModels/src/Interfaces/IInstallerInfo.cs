using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.DataModels.PostInstallerActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.DataModels.Interfaces
{
	/// <summary>
	/// Encapsulates the information about an installer. Installer can install one or more packages (component).
	/// </summary>
	public interface IInstallerInfo : IDetectableComponent
	{
		/// <summary>
		/// Name of the installer file
		/// </summary>
		String Name { get; }

		/// <summary>
		/// If true then the installer is not intended for standalone installation
		/// and shouldn't be handled (extracted or installed) separately.
		/// </summary>
		Boolean Hidden { get; }

		/// <summary>
		/// Calculate the required space or give an estimation about the required amount
		/// </summary>
		Double RequiredSpaceEstimate { get; }

		/// <summary>
		/// Calculate the time needed for installation or give an estimation about the required amount of time
		/// </summary>
		InstallerTimeEstimate TimeEstimate { get; set; }

		/// <summary>
		/// Prevents a component from being installed (the higher level package should handle this)
		/// </summary>
		DetectionInfoBase BlockingCondition { get; }
		
		/// <summary>
		/// Installation will be skipped if the condition is true
		/// </summary>
		DetectionInfoBase RequiredCondition { get; }

		/// <summary>
		/// Component prerequisites
		/// </summary>
		IList<IPrerequisiteInfo> Prerequisites { get; }

		/// <summary>
		/// Gets the shortname of the component/installer
		/// </summary>
		String ShortName { get; }

		/// <summary>
		/// Gets the input fields collection
		/// </summary>
		IList<InputFieldInfo> InputFields { get; }

		/// <summary>
		/// Reference input fields from a container - SKU level or UX settings level
		/// </summary>
		List<InputFieldInfoRef> InputFieldInfoRefs { get; set; }

		/// <summary>
		/// A component can have additional information that can be shown as listed in each instance
		/// like in the SKUs, ex. add. installer can have additional sku which it will add
		/// </summary>
		IList<IAdditionalSoftwareInfo> AdditionalSoftwareInfos { get; set; }

		/// <summary>
		/// Reference additional software from a container - SKU level or UX settings level
		/// </summary>
		List<AdditionalSoftwareRef> AdditionalSoftwareRefs { get; set; }

		/// <summary>
		/// Collection of actions to be executed after the installation has completed
		/// </summary>
		IList<StartProcessActionInfo> PostInstallActions { get; set; }
	}
}
