/*
 * Describes the disk to the Device base by WMI class Win32_DiskDrive. Hdd.GetId supplies the second
 * of the three strings that UniqueMachineId joins before hashing.
 */
namespace Telerik.Licensing
{
    internal class Hdd : Device
    {
        private readonly string[] _wmiProperties = new[]
        {
            "Model",
            "Manufacturer",
            "SerialNumber"
        };

        public Hdd() : base(WmiClass)
        {
        }

        private const string WmiClass = "Win32_DiskDrive";

        public override string[] GetWmiProperties()
        {
            return _wmiProperties;
        }

        public static string GetId()
        {
            return GetId(typeof(Hdd));
        }
    }
}
