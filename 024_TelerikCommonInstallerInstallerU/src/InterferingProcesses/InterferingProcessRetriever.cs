/*
 * Reads InterferingProcesses.xml from Resources beside the executing assembly into a map from
 * product code to the processes that may interfere with installing that product. The map is built
 * on first access through the InterferingProcesses property and reused afterwards, so later edits
 * to the file are not seen. Unknown product codes get an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Telerik.CommonInstaller.Logging;

namespace Telerik.CommonInstaller.InstallerUIBase.InterferingProcesses
{
    public static class InterferingProcessRetriever
    {
        private static readonly string InterferingProcessesXmlSubPath = "Resources\\InterferingProcesses.xml";
        private static readonly LoggingService logger = new LoggingService();
        private static Dictionary<string, List<InterferingProcessInfo>> interferingProcesses;

        private static Dictionary<string, List<InterferingProcessInfo>> InterferingProcesses
        {
            get
            {
                if (interferingProcesses == null)
                {
                    // A failed load stores an empty, non-null map, so the file is not read again.
                    interferingProcesses = GetInterferingProcessesInfo();
                }
                return interferingProcesses;
            }
        }

        public static Dictionary<string, List<InterferingProcessInfo>> GetInterferingProcesses()
        {
            return InterferingProcesses;
        } 

        public static List<InterferingProcessInfo> GetInterferingProcesses(string productCode)
        {
            // Keys use the dictionary's default comparer, so product codes must match the XML case
            // exactly.
            if (InterferingProcesses.ContainsKey(productCode))
            {
                return InterferingProcesses[productCode];
            }
            else
            {
                return new List<InterferingProcessInfo>();
            }
        }

        private static Dictionary<string, List<InterferingProcessInfo>> GetInterferingProcessesInfo()
        {
            var results = new Dictionary<string, List<InterferingProcessInfo>>();
            try
			{
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                var xmlFilePath = Path.Combine(path, InterferingProcessesXmlSubPath);
				var xdoc = XDocument.Load(xmlFilePath);

				foreach (var product in xdoc.Element("InterferingProcesses").Elements("Product"))
				{
					var processNodes = product.Elements("InterferingProcess");

					// Products without InterferingProcess children get no entry and fall to the
					// empty-list case.
					if (processNodes.Count() != 0)
					{
						var productCode = product.Attribute("ProductCode").Value;                        
                        var processes = processNodes.Select(x => new InterferingProcessInfo(x.Attribute("ProcessName").Value, x.Attribute("ApplicationName").Value)).ToList();
                        // A repeated ProductCode makes Add throw, and the catch then discards
                        // every product and returns an empty map.
                        results.Add(productCode, processes);
					}
				}
				return results;
			}
			catch (Exception ex)
			{
				logger.LogError(ex.ToString());
				return new Dictionary<string, List<InterferingProcessInfo>>();
			}
        }
    }
}
