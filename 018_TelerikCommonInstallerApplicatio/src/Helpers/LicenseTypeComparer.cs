/*
 * Orders license types as Trial, then Free, then Purchase, so an ascending sort puts trials first.
 * Any other LicenseType value on either side throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Telerik.CommonInstaller.Application.DataModel;

namespace Telerik.CommonInstaller.Application.Helpers
{
    public class LicenseTypeComparer : IComparer<LicenseType>
    {
        public int Compare(LicenseType x, LicenseType y)
        {
            if (x == LicenseType.Free || x == LicenseType.Purchase || x == LicenseType.Trial)
            {
                if (y == LicenseType.Free ||  y == LicenseType.Purchase ||  y == LicenseType.Trial)
                {                    
                    if (x == y)
                    {
                        return 0;
                    }

                    // Once x and y differ, a Trial x is always smaller and a Purchase x is always
                    // larger.
                    if (x == LicenseType.Trial) 
                    {
                        return -1;
                    }

                    if (x == LicenseType.Purchase)
                    {
                        return 1;
                    }

                    // Only x == Free reaches this point: it ranks above Trial (returns 1) and
                    // below Purchase (returns -1).
                    if (y == LicenseType.Trial)
                    {
                        return 1;
                    }

                    return -1;
                }
            }

            throw new ArgumentException("Unexpected license type."); 
        }
    }
}
