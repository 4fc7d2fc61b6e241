using Microsoft.Practices.Unity;

namespace Telerik.CommonInstaller.Application
{
    /// <summary>
    /// The one Unity container every program fills with its services at start-up.
    /// </summary>
    public static class DependenciesContainer
    {
        private static readonly IUnityContainer ContainerInstance = new UnityContainer();

        public static IUnityContainer Instance
        {
            get { return ContainerInstance; }
        }
    }
}
