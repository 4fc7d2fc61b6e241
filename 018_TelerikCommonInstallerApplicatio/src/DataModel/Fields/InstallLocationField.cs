/*
 * Holds the chosen install folder and renders it as one property assignment; for example, target
 * property TARGET and location C:\App give TARGET="C:\App".
 */
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class InstallLocationField : Field, IInstallLocationField
    {
        private string installLocation;

        public InstallLocationField(InstallLocationFieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        public string InstallLocation
        {
            get { return installLocation; }
            set { installLocation = value; }
        }

        public override string GetArguments()
        {
            var fieldInfo = (InstallLocationFieldInfo)FieldInfo;
            // A location that was never set renders as empty quotes.
            return string.Format("{0}=\"{1}\"", fieldInfo.TargetProperty, InstallLocation);
        }
    }
}
