/*
 * Base of the hardware parts that make up the machine id: each names a WMI class and the
 * properties to read, and GetId joins those properties of every instance of the class.
 */
using System;
using System.Management;
using System.Text;

namespace Telerik.Licensing
{
    internal abstract class Device
    {
        private readonly string wmiClass;

        protected Device(string wmiClass)
        {
            this.wmiClass = wmiClass;
        }

        public abstract string[] GetWmiProperties();

        protected static string GetId(Type deviceType)
        {
            var device = (Device)Activator.CreateInstance(deviceType);
            var id = new StringBuilder();

            using (var managementClass = new ManagementClass(device.wmiClass))
            using (var instances = managementClass.GetInstances())
            {
                foreach (ManagementBaseObject instance in instances)
                {
                    foreach (string property in device.GetWmiProperties())
                    {
                        id.Append(instance[property]);
                    }
                }
            }

            return id.ToString();
        }
    }
}
