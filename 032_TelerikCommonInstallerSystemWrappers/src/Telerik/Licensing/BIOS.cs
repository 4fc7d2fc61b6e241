/*
 * Describes the BIOS to the Device base by WMI class Win32_BIOS and the properties Manufacturer,
 * SerialNumber and Name. Bios.GetId supplies the first of the three strings that UniqueMachineId
 * joins before hashing.
 */
using System.Management;

namespace Telerik.Licensing
{
    internal class Bios : Device
    {
        private readonly string[] _wmiProperties = new[]
        {
            "Manufacturer",
            "SerialNumber",
            "Name"
        };

        public Bios() : base(WmiClass)
        {   
        }

        private const string WmiClass = "Win32_BIOS";

        public override string[] GetWmiProperties()
        {
            return _wmiProperties;
        }

        public static string GetId()
        {
            return GetId(typeof(Bios));
        }
    }
}
