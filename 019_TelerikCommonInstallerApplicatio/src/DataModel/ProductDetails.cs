using System.Linq;
using Telerik.CommonInstaller.ProductInfoService;

namespace Telerik.CommonInstaller.Application.ControlPanel.DataModel
{
    /// <summary>
    /// Represents a model that encapsulates the web service product details.
    /// Needed in order to make a distinction between web service entities and other entities.
    /// </summary>
    public class ProductDetails
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDetails"/> class.
        /// </summary>
        public ProductDetails(ProductInfoService.ProductDetails productDetails)
        {
            // Copies from the web service type so the control panel does not depend directly on
            // service entities.
            this.ProductCode = productDetails.ProductCode;
            this.Name = productDetails.Name;
            this.Description = productDetails.Description;
            this.ProductGroup = productDetails.ProductGroup;
            this.ProductImage = productDetails.ProductImage;
            this.DocumentationUrl = productDetails.DocumentationUrl;
            this.ProductColor = productDetails.ProductColor;
            this.Order = productDetails.Order;
            this.Note = productDetails.Note;
            // GetLink turns a missing note link into null.
            this.NoteLink = this.GetLink(productDetails.NoteLink);
            this.ProductFamilies = productDetails.ProductFamilies;

            // When the service sends no references, ExternalReferences stays null rather than
            // empty.
            if (productDetails.ExternalReferences != null)
            {
                // ToArray copies the links when this object is built, so later changes to the
                // service array are not reflected here.
                this.ExternalReferences = productDetails.ExternalReferences.Select(e => this.GetLink(e)).ToArray();
            }

            if (productDetails.CrossPromotionalDescription != null)
            {
                // Built only when the service sends one, so ControlPanelItemModel can check for
                // null before filling the Flyout fields.
                this.CrossPromotionalDescription = new CrossPromotionalDescription(productDetails.CrossPromotionalDescription.Title, productDetails.CrossPromotionalDescription.Text, this.GetLink(productDetails.CrossPromotionalDescription.Link));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the unique code of this product model.
        /// </summary>
        public string ProductCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the product model.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the text description of the product model.
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the group, to which this product model belongs.
        /// </summary>
        public string ProductGroup
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the file name of the product image used in the control panel.
        /// </summary>
        public string ProductImage
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the url of the documentation item for this product model.
        /// </summary>
        public string DocumentationUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the color used in the control panel items box
        /// </summary>
        public string ProductColor
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the order in which to order the items in the control panel.
        /// </summary>
        public int Order
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the public note, which is part of the web-service product model.
        /// </summary>
        public string Note
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the public note link, which is part of the web-service product model.
        /// </summary>
        public Link NoteLink
        {
            get;
            private set;
        }

        /// <summary>
        /// The string that tells of which product families this product is part of.
        /// </summary>
        public virtual string[] ProductFamilies
        {
            get;
            private set;
        }

        /// <summary>
        /// Null when the service sent no references; items are null where a reference was null.
        /// </summary>
        public Link[] ExternalReferences
        {
            get;
            private set;
        }

        /// <summary>
        /// Null when the service sent none.
        /// </summary>
        public CrossPromotionalDescription CrossPromotionalDescription
        {
            get;
            private set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Null in gives null out, so missing links stay missing rather than becoming empty links.
        /// </summary>
        private Link GetLink(ExternalReference externalReference)
        {
            if (externalReference == null)
                return null;

            var model = new Link { Title = externalReference.Title, Url = externalReference.Url };
            return model;
        }
        #endregion
    }
}
