/*
 * Looks up install strategies by product code from an XML file that sits beside the assembly. The
 * file is read and deserialized on the first lookup and then cached on the single shared instance.
 * Unlike the remote documents, loading has no retry and raises no error event, so a missing or
 * malformed file throws straight to the caller.
 */
using System.IO;
using System.Xml.Serialization;
using System.Linq;

namespace Telerik.CommonInstaller.ProductInfoService {
    using System.Reflection;
    using Telerik.CommonInstaller.DataModels;
    using Telerik.CommonInstaller.DataModels.Interfaces;
    public class ProductInstallStrategyService {

        private static readonly string productsInstallStrategiesKey = @"Resources\ProductInstallStrategies.xml";

        private static readonly ProductInstallStrategyService instance = new ProductInstallStrategyService();

        ProductInstallStrategyList productInstallStrategyList;

        ProductInstallStrategyService() {
        }

        public static ProductInstallStrategyService Instance {
            get { return instance; }
        }

        protected ProductInstallStrategyList ProductInstallStrategyList {
            get {
                if (this.productInstallStrategyList == null) {
                    // The path is resolved from the executing assembly's location, not the working
                    // directory, so the file must sit in a Resources folder next to that assembly.
                    string assemblyFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string filePath = Path.Combine(assemblyFolderPath, productsInstallStrategiesKey);

                    this.productInstallStrategyList = this.DeserializeObject<ProductInstallStrategyList>(filePath);
                }

                return this.productInstallStrategyList;
            }
        }

        private T DeserializeObject<T>(string filePath) {
            var serializer = new XmlSerializer(typeof(T));

            using (var reader = File.OpenRead(filePath)) {
                return (T)serializer.Deserialize(reader);
            }
        }

        public IInstallStrategy GetProductInstallStrategy(string productCode) {
            // Exact code match where the first entry wins on duplicates; when nothing matches, the
            // code falls through to a default strategy built for that product code.
            var strategy = this.ProductInstallStrategyList.ProductInstallStrategies.Where((s) => { return s.ProductCode == productCode; }).FirstOrDefault();

            if (strategy == null) {
                return InstallStrategy.CreateDefault(productCode);
            }

            return strategy;
        }
    }
}
