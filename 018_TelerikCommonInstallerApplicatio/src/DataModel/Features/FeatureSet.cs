/*
 * Holds the top-level features of a feature set and keeps conditional selections in step. The
 * constructor flattens the feature tree and subscribes to SelectionChanged on every node. Any
 * explicit selection change then runs ReevaluateSelection on every node in flat-list order.
 * Because reevaluation sets selections without raising events, one change produces exactly one
 * pass. Create builds each top-level feature with its own installation-state cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.CommonInstaller.DataModels.Installation.Features;

namespace Telerik.CommonInstaller.Application.DataModel.Features
{
    public class FeatureSet
    {
        private IEnumerable<Feature> featuresAsFlatList;

        private FeatureSet(IEnumerable<Feature> features)
        {
            this.Features = features;
            this.Subscribre();
        }

        public IEnumerable<Feature> Features { get; private set; }

        public IEnumerable<Feature> FeaturesAsFlatList
        {
            get
            {
                if (this.featuresAsFlatList == null)
                {
                    this.featuresAsFlatList = this.CreateFlatList(this.Features);
                }

                return this.featuresAsFlatList;
            }
        }

        public static FeatureSet Create(FeatureSetInfo featureSetInfo, Guid productCode)
        {
            return new FeatureSet(featureSetInfo.FeatureInfos.Select(f => new Feature(f, productCode)).ToArray());
        }

        /// <summary>
        /// Depth-first, with each parent before its children: for A with children B and C, where B
        /// has child D, the list is A, B, D, C. Distinct removes repeated references.
        /// </summary>
        private List<Feature> CreateFlatList(IEnumerable<Feature> features)
        {
            var listFeatures = new List<Feature>();
            foreach (var feature in features)
            {
                listFeatures.Add(feature);
                if (feature.Features != null)
                {
                    listFeatures.AddRange(this.CreateFlatList(feature.Features));
                }
            }

            return listFeatures.Distinct().ToList();
        }

        /// <summary>
        /// Parents are reevaluated before their children, so a parent-selected child sees its
        /// parent's new value in the same pass, while a child-selected parent is evaluated before
        /// its conditional children change.
        /// </summary>
        private void HandleFeatureSelectionChanged(object sender, EventArgs args)
        {
            foreach (var feature in this.FeaturesAsFlatList)
            {
                feature.ReevaluateSelection();
            }
        }

        private void Subscribre()
        {
            foreach (var feature in this.FeaturesAsFlatList)
            {
                feature.SelectionChanged += this.HandleFeatureSelectionChanged;
            }
        }

        private void Unsubscribe()
        {
            foreach (var feature in this.FeaturesAsFlatList)
            {
                feature.SelectionChanged -= this.HandleFeatureSelectionChanged;
            }
        }
    }
}
