/*
 * A plain mutable title and URL pair, used for notes, external references and promotional links.
 */
namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    public class Link
    {
        #region Properties

        public string Title
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }
        #endregion
    }
}
