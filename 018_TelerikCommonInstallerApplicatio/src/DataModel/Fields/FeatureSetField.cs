/*
 * Wraps a product's feature tree as an installer field and turns the difference between selected
 * and installed features into installer arguments. The constructor rejects field info without
 * features and builds the FeatureSet from that info and the product code. The three Should
 * properties and GetArguments all query the same flat feature list, so they reflect whatever
 * selection state the features hold at the moment of the call. GetArguments hands the feature ids
 * to MsiArgumentsBuilder only when something would actually change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.Application.DataModel.Features;
using Telerik.CommonInstaller.DataModels.Installation.Features;
using Telerik.CommonInstaller.Installation.Helpers;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class FeatureSetField : Field, IFeatureSetField
    {
        private readonly FeatureSetFieldInfo fieldInfo;
        private readonly Guid productCode;

        public FeatureSetField(FeatureSetFieldInfo fieldInfo, Guid productCode)
            : base(fieldInfo)
        {
            // The Count check also rejects an empty sequence, so the Any and All queries below
            // always run over at least one feature.
            if (fieldInfo.FeatureSetInfo == null || fieldInfo.FeatureSetInfo.FeatureInfos == null || fieldInfo.FeatureSetInfo.FeatureInfos.Count() == 0)
            {
                throw new ArgumentNullException("No features are represented by the given field info.");
            }

            this.fieldInfo = fieldInfo;
            this.productCode = productCode;
            
            FeatureSet = FeatureSet.Create(this.fieldInfo.FeatureSetInfo, this.productCode);
        }

        public FeatureSet FeatureSet { get; private set; }

        public bool ShouldInstall
        {
            get
            {
                // True only when some selected feature is not yet installed; selections that are
                // already installed do not count.
                return FeatureSet.FeaturesAsFlatList.Any(f => f.IsSelected && !f.IsInstalled);
            }
        }

        public bool ShouldModify
        {
            get
            {
                // A change in either direction counts: for example, feature A selected and
                // installed plus feature B unselected and installed gives true through the second
                // clause alone.
                return FeatureSet.FeaturesAsFlatList.Any(f => f.IsSelected && !f.IsInstalled) ||
                       FeatureSet.FeaturesAsFlatList.Any(f => !f.IsSelected  && f.IsInstalled);
            }
        }

        public bool ShouldRemove
        {
            get
            {
                // Needs at least one installed feature and no selection at all: A installed and
                // unselected with B not installed and unselected gives true, but selecting B makes
                // it false.
                return FeatureSet.FeaturesAsFlatList.Any(f => f.IsInstalled) &&
                       FeatureSet.FeaturesAsFlatList.All(f => !f.IsSelected);
            }
        }

        public override string GetArguments()
        {
            IList<string> featuresToAdd = GetFeaturesToAdd();
            IList<string> featuresToRemove = GetFeaturesToRemove();

            // An empty string means this field contributes nothing to the command line.
            if (featuresToAdd.Count == 0 && featuresToRemove.Count == 0)
            {
                return string.Empty;
            }

            var argumentsBuilder = new MsiArgumentsBuilder();
            argumentsBuilder.FeaturesToInstall.AddRange(featuresToAdd);
            argumentsBuilder.FeaturesToRemove.AddRange(featuresToRemove);

            return argumentsBuilder.BuildArgumentsString();
        }

        private IList<string> GetFeaturesToRemove()
        {
            // Ids of features that are installed but no longer selected.
            return FeatureSet
                    .FeaturesAsFlatList
                    .Where(f => !f.IsSelected && f.IsInstalled)
                    .Select(f => f.Id)
                    .ToArray();
        }

        private IList<string> GetFeaturesToAdd()
        {
            return FeatureSet
                    .FeaturesAsFlatList
                    .Where(f => f.IsSelected && !f.IsInstalled)
                    .Select(f => f.Id)
                    .ToArray();
        }
    }
}
