/*
 * Parses the text of a Windows Installer progress message into one of four typed messages. Fields
 * 1 and 2 must be present and field 3 is optional. Field 1 chooses the type through
 * MsiProgressMessageType, and fields 2 and 3 become that type's values. Text that does not fit
 * throws FormatException, which MsiProgressCounter catches in order to skip the message.
 */
using System;
using System.Text.RegularExpressions;
using Telerik.CommonInstaller.Installation.Msi.ProgressHandling.MsiProgressMessages;

namespace Telerik.CommonInstaller.Installation.Msi.ProgressHandling
{
    internal class MsiProgressMessage
    {
        /// <summary>
        /// Each field is its number, a colon, a space, up to 15 digits and a trailing space; fields
        /// 3 and 4 may be missing. The pattern is not anchored, so the first matching run anywhere
        /// in the message is used, and "1: 2 2: 5" without the final space does not match.
        /// </summary>
        private const string ProgressMessageRegexPattern =
            @"(1: (?'field1'[0-9]{0,15}) )" +
            @"(2: (?'field2'[0-9]{0,15}) )" +
            @"(3: (?'field3'[0-9]{0,15}) ){0,1}" +
            @"(4: (?'field4'[0-9]{0,15}) ){0,1}";

        private static readonly Regex ProgressMessageRegex =
            new Regex(ProgressMessageRegexPattern);

        public static MsiProgressMessage Parse(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException("MsiProgressMessage.Parse() requires a not empty string.");
            }

            Match match = ProgressMessageRegex.Match(message);
            if (!match.Success)
            {
                throw new FormatException("MsiProgressMessage invalid format.");
            }

            // An empty digit group still matches the pattern, but int.Parse then throws
            // FormatException.
            int field1 = int.Parse(match.Groups["field1"].Value);
            int field2 = int.Parse(match.Groups["field2"].Value);
            // Example: "1: 2 2: 5 " leaves group 3 empty, so field3 is null and the message type
            // gets no third value.
            int? field3 =
                string.IsNullOrEmpty(match.Groups["field3"].Value) ? null : new int?(int.Parse(match.Groups["field3"].Value));

            switch (field1)
            {
                case (int)MsiProgressMessageType.MasterReset:
                    return new MasterResetMessage(field2, field3);

                case (int)MsiProgressMessageType.ActionInfo:
                    return new ActionInfoMessage(field2, field3);

                case (int)MsiProgressMessageType.ProgressReport:
                    return new ProgressReportMessage(field2);

                case (int)MsiProgressMessageType.ProgressAddition:
                    return new ProgressAdditionMessage(field2);

                default:
                    throw new FormatException(string.Format("Invalid MsiProgressMessageType: Field1={0}.", field1));
            }
        }

        public MsiProgressMessage()
        {
        }
    }
}
