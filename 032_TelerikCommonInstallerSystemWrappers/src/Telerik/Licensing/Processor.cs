/*
 * Describes the processor to the Device base by WMI class Win32_Processor and the properties
 * UniqueId, ProcessorId, Name and Manufacturer. Processor.GetId supplies the last of the three
 * strings that UniqueMachineId joins before hashing.
 */
using System.Management;

namespace Telerik.Licensing
{
    internal class Processor : Device
    {
        private readonly string[] _wmiProperties = new string[]
        {
            "UniqueId", 
            "ProcessorId", 
            "Name", 
            "Manufacturer"
        };

        public Processor() : base(WmiClass)
        {   
        }

        private const string WmiClass = "Win32_Processor";

        public override string[] GetWmiProperties()
        {
            return _wmiProperties;
        }

        public static string GetId()
        {
            return GetId(typeof(Processor));
        }
    }
}
