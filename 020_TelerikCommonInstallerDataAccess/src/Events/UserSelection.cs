/*
 * Log event wrapping an array of ProductSelection records. The array reference itself is kept, so
 * later edits to the array show in the event.
 */
namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class UserSelection : ILogEvent
    {
        public UserSelection(ProductSelection[] productSelections)
        {
            this.ProductSelections = productSelections;
        }

        public ProductSelection[] ProductSelections { get; private set; }

        public string GetLogType()
        {
            return "UserSelection";
        }
    }
}
