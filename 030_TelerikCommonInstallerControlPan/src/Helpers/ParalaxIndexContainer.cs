/*
 * Holds the scroll state for a parallax effect and publishes the resulting Offset to bindings.
 * Setting either Index or MaxOffset recomputes Offset from both values, so the two can be set in
 * either order.
 */
using System;
using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

namespace Telerik.CommonInstaller.ControlPanel.Helpers
{
    /// <summary>
    /// Contains the parallax scroll logic.
    /// </summary>
    public class ParalaxIndexContainer : ViewModelBase
    {
        #region Constants

        const float StartPoint = 0;

        #endregion

        #region Fields
       
        float maxOffset;
        float index;
        float offset;

        #endregion

        #region Properties

        public float MaxOffset
        {
            get { return maxOffset; }
            set
            {
                maxOffset = value;
                Offset = ConvertIndex(index, maxOffset);
            }
        }

        public float Index 
        { 
            get { return index; }
            set
            {
                index = value;
                Offset = ConvertIndex(index, maxOffset);
            }
        }

        public float Offset 
        { 
            get { return offset; }
            set
            {
                // Change notification fires only when the computed value differs, so a setter call
                // that leaves Offset unchanged raises nothing.
                if (offset != value)
                {
                    offset = value;
                    RaisePropertyChanged("Offset");
                }
            }
        }
        #endregion

        #region Private Methods

        private static float ConvertIndex(float index, float maxOffset)
        {
            // Example: a MaxOffset of -500 gives a step of 100, so an Index of 2 yields an Offset
            // of -200. Abs keeps the offset negative for a positive index whatever the sign of
            // MaxOffset.
            float step = Math.Abs(maxOffset * 0.2f);
            return -1 * step * index;
        }

        #endregion
    }
}
