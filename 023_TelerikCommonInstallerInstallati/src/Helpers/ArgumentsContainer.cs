/*
 * Collects installer properties as name-value pairs and writes them out as NAME=value pairs
 * separated by spaces.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class ArgumentsContainer : Dictionary<string, string>
    {
        /// <summary>
        /// Hides the dictionary indexer so that names are checked on write: null or empty names,
        /// and names containing a space, throw ArgumentException. Writes through a Dictionary-typed
        /// reference, or through Add, use the base members and skip this check.
        /// </summary>
        public new string this[string propertyName]
        {
            get
            {
                return base[propertyName];
            }

            set
            {
                if (string.IsNullOrEmpty(propertyName) ||
                    propertyName.Contains(" "))
                {
                    throw new ArgumentException("Property name must not be Null or Empty or contain spaces.");
                }

                base[propertyName] = value;
            }
        }

        public override string ToString()
        {
            StringBuilder argumentsBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> argument in this)
            {
                // Each pair is followed by a space, so entries A=1 and B=2 give "A=1 B=2 ", and an
                // empty container gives an empty string. Values are written exactly as stored.
                argumentsBuilder.Append(string.Format("{0}={1} ", argument.Key, argument.Value));
            }

            return argumentsBuilder.ToString();
        }
    }
}
