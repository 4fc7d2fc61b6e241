namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    /// <summary>
    /// Represents an advert for a product. It shows on top of the detail pane.
    /// </summary>
    public class CrossPromotionalDescription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CrossPromotionalDescription"/> class.
        /// </summary>
        public CrossPromotionalDescription(string title, string text, Link link)
        {
            // The link can be null when the service sends none.
            this.Title = title;
            this.Text = text;
            this.Link = link;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The title of the cross-promotional description.
        /// </summary>
        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// The text of the cross-promotional description.
        /// </summary>
        public string Text
        {
            get;
            private set;
        }
        
        /// <summary>
        /// A public link that can be used to learn more about the cross-promotional link.
        /// </summary>
        public Link Link
        {
            get;
            private set;
        }

        #endregion
    }
}
