/*
 * Base for repositories that hand out navigation page view models by type, with or without an
 * argument, and that build banner rotation data for a set of product versions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Telerik.CommonInstaller.Application.DataModel;
using Telerik.CommonInstaller.InstallerUIBase.Banners;
using Telerik.CommonInstaller.InstallerUIBase.Navigation;

namespace Telerik.CommonInstaller.InstallerUIBase.ViewModels
{
	/// <summary>
	/// Provides lazy loading for view models to the UI. 
	/// </summary>
	public abstract class PageViewModelRepositoryBase
	{
		public abstract T GetViewModel<T>()
			where T : NavigationPageViewModel;

		public abstract T GetViewModel<T>(object argument)
			where T : NavigationPageViewModel;

		protected BannerIterationInfo GetBannerIterationInfo(IEnumerable<ProductVersion> productVersions)
		{
			// The factory builds banner definitions from the versions. The retriever then resolves
			// image sources for the versions' product codes, and only those sources are passed to
			// BannerIterationInfo.
			var bannersFactory = new BannersFactory(productVersions);
			var bannersRetriever = new BannerSourcesRetriever(bannersFactory.Create());
			var productCodes = productVersions.Select(pv => pv.Code);
			var bannerSources = bannersRetriever.GetBannerImageSources(productCodes);

			return new BannerIterationInfo(bannerSources);
		}
	}
}
