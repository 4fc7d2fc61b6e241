/*
 * Plain settable record describing one product in a user's selection, sent inside a UserSelection
 * event.
 */
using System;

namespace Telerik.CommonInstaller.DataAccess.Events
{
    public class ProductSelection
    {
        public int ProductId { get; set; }

        public string ProductCode { get; set; }

        public Guid ReleaseId { get; set; }

        public bool InitiallySelected { get; set; }

        public string Type { get; set; }

        public string Selection { get; set; }
    }
}
