/*
 * Models one node of a product's feature tree together with its selection state. The constructor
 * builds the whole subtree from FeatureInfo, giving each child this node as Parent plus the same
 * product code and installation-state detector. A node starts selected and is deselected when its
 * required condition is not installed, or when preselection is explicitly off and the feature
 * itself is not installed. An optional condition built from the data recomputes selection in
 * ReevaluateSelection, which writes the field without raising SelectionChanged, while the public
 * setter always raises it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Features.FeatureConditions;
using Telerik.CommonInstaller.DataModels.Detection;
using Telerik.CommonInstaller.DataModels.Installation.Features;
using Telerik.CommonInstaller.Detection;

namespace Telerik.CommonInstaller.Application.DataModel.Features
{
    public class Feature
    {
        private readonly IFeatureCondition featureCondition;
        private readonly Guid productCode;
        private readonly IInstallationStateDetector installationStateDetector;

        /// <summary>
        /// Creates one InstallationStateCache for this node; descendants reuse it because children
        /// are built through the other constructor with the same detector.
        /// </summary>
        public Feature(FeatureInfo featureInfo, Guid productCode, Feature parent = null)
            : this(featureInfo, productCode, new InstallationStateCache(), parent)
        {
        }

        public Feature(FeatureInfo featureInfo, Guid productCode, IInstallationStateDetector installationStateDetector, Feature parent = null)
        {
            this.installationStateDetector = installationStateDetector;
            this.Id = featureInfo.Id;
            this.GlobalFeatureId = featureInfo.GlobalFeatureId;
            this.IsOptional = featureInfo.IsOptional;
            this.Parent = parent;
            // Children are created while this constructor is still running, before this node's own
            // selection is adjusted; they take the productCode argument rather than the field,
            // which is assigned afterwards.
            this.Features = featureInfo.FeatureInfos != null
                                ? featureInfo.FeatureInfos.Select(f => new Feature(f, productCode, installationStateDetector, this)).ToArray()
                                : new Feature[] { };
            this.productCode = productCode;
            this.featureCondition = featureInfo.Condition != null ? featureInfo.Condition.ConvertToFeatureCondition() : null;

            this.RequiredCondition = featureInfo.RequiredCondition;
            // Setting IsSelected here raises SelectionChanged, but no handler can be attached yet.
            if (this.RequiredCondition != null && this.installationStateDetector.GetInstallationState(this.RequiredCondition) != InstallationState.Installed)
            {
                this.IsSelected = false;
            }

            this.PreselectCondition = featureInfo.PreselectCondition;
            this.ShouldPreselect = featureInfo.ShouldPreselect;
            // ShouldPreselect is nullable, so only an explicit false deselects and null keeps the
            // default; e.g. false with the feature already installed leaves it selected.
            if (this.ShouldPreselect == false && !this.IsInstalled)
            {
                this.IsSelected = false;
            }
        }

        public event EventHandler SelectionChanged;

        public string Id { get; private set; }

        public string GlobalFeatureId { get; private set; }

        public bool IsOptional { get; private set; }

        /// <summary>
        /// Every feature starts selected unless the constructor clears it.
        /// </summary>
        private bool isSelected = true;

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            // Raises SelectionChanged on every assignment, even when the value does not change.
            set
            {
                this.isSelected = value;
                this.RaiseSelectionChanged();
            }
        }

        public bool IsInstalled
        {
            get
            {
                return this.installationStateDetector.GetInstallationState(new FeatureDetectionInfo(this.productCode, this.Id)) == InstallationState.Installed;
            }
        }

        public Feature Parent { get; private set; }

        public IEnumerable<Feature> Features { get; private set; }

        public DetectionInfoBase RequiredCondition { get; private set; }

        internal FeatureDetectionInfo DetectionInfo
        {
            get
            {
                return new FeatureDetectionInfo(this.productCode, this.Id);
            }
        }

        private DetectionInfoBase PreselectCondition { get; set; }

        private bool? ShouldPreselect { get; set; }

        /// <summary>
        /// Writes the backing field so that no SelectionChanged fires, which lets FeatureSet
        /// reevaluate all features from its handler without re-entering it; a feature without a
        /// condition keeps its current selection.
        /// </summary>
        public void ReevaluateSelection()
        {
            if (this.featureCondition == null)
            {
                return;
            }

            this.isSelected = this.featureCondition.ReevaluateSelection(this);
        }

        /// <summary>
        /// An explicit ShouldPreselect wins; otherwise the result is true when there is no
        /// preselect condition or when that condition is detected as installed.
        /// </summary>
        internal bool CheckShouldPreselect()
        {
            if (this.ShouldPreselect.HasValue)
            {
                return this.ShouldPreselect.Value;
            }

            return this.PreselectCondition == null || this.installationStateDetector.GetInstallationState(this.PreselectCondition) == InstallationState.Installed;
        }

        private void RaiseSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, EventArgs.Empty);
            }
        }
    }
}
