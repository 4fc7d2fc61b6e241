/*
 * Declares an input-field subclass that adds nothing, only a constructor chaining to the base.
 */
namespace Telerik.CommonInstaller.DataModels.Installation
{
    public class SitefinityInputFieldInfo : InputFieldInfo
    {
        public SitefinityInputFieldInfo()
			: base()
        {
        }
    }
}
