/*
 * Builds the installer argument string for a feature selection: ADDLOCAL with the features to
 * install, REMOVE with the features to remove, then any extra arguments, each part separated by
 * one space. Validation runs first, so BuildArgumentsString throws when both lists are empty, when
 * a feature is in both lists, or when either list holds a null or empty name.
 */
using System.Collections.Generic;
using System.Text;
using System;

namespace Telerik.CommonInstaller.Installation.Helpers
{
    public class MsiArgumentsBuilder
    {
        private const string ParameterSeparator = @" ";
        private const string FeaturesToRemoveParameterFormatString = @"REMOVE={0}";
        private const string FeaturesToAddFormatString = @"ADDLOCAL={0}";
        private const string InvalidFeatureExceptionMessage = "Invalid featureId";
        private const string NoFeaturesExceptionMessage = "featuresToInstall and featuresToRemove are empty";
        private const string ConflictingFeaturesErrorMessageFormatString = "Feature scheduled for both removal and install: {0}";

        public MsiArgumentsBuilder()
        {
            this.FeaturesToInstall = new List<string>();
            this.FeaturesToRemove = new List<string>();
        }

        public List<string> FeaturesToInstall { get; private set; }

        public List<string> FeaturesToRemove { get; private set; }

        public string AdditionalArguments { get; set; }

        /// <summary>
        /// Example: installing Core and Docs, removing Samples and adding the extra X=1 gives
        /// "ADDLOCAL=Core,Docs REMOVE=Samples X=1". With only the install list and no extras, it
        /// gives "ADDLOCAL=Core,Docs".
        /// </summary>
        public string BuildArgumentsString()
        {
            this.Validate();

            StringBuilder argumentsBuilder = new StringBuilder();

            if (this.FeaturesToInstall.Count > 0)
            {
                string formattedFeaturesToInstall = GetFeaturesString(this.FeaturesToInstall);
                argumentsBuilder.Append(string.Format(FeaturesToAddFormatString, formattedFeaturesToInstall));
            }

            if (this.FeaturesToRemove.Count > 0)
            {
                // A separator is added only when something came before, so the string never starts
                // with a space.
                if (argumentsBuilder.Length > 0)
                {
                    argumentsBuilder.Append(ParameterSeparator);
                }

                string formattedFeaturesToRemove = GetFeaturesString(this.FeaturesToRemove);
                argumentsBuilder.Append(string.Format(FeaturesToRemoveParameterFormatString, formattedFeaturesToRemove));
            }

            if (!string.IsNullOrEmpty(this.AdditionalArguments))
            {
                if (argumentsBuilder.Length > 0)
                {
                    argumentsBuilder.Append(ParameterSeparator);
                }

                argumentsBuilder.Append(this.AdditionalArguments);
            }

            return argumentsBuilder.ToString();
        }

        private static string GetFeaturesString(List<string> features)
        {
            // Null or empty names would leave empty entries between the commas, so they throw
            // InvalidOperationException instead.
            if (features.Contains(null)
                || features.Contains(string.Empty))
            {
                throw new InvalidOperationException(InvalidFeatureExceptionMessage);
            }

            // Names are joined with commas and no spaces, so A and B become "A,B".
            return string.Join(",", features.ToArray());
        }

        private void Validate()
        {
            // With neither list filled there is nothing to select, so ArgumentException is thrown.
            if (this.FeaturesToInstall.Count == 0 &&
                this.FeaturesToRemove.Count == 0)
            {
                throw new ArgumentException(NoFeaturesExceptionMessage);
            }

            if (this.FeaturesToInstall.Count > 0 &&
                this.FeaturesToRemove.Count > 0)
            {
                // Each install feature is looked up in the remove list by string equality; the
                // first match throws with that feature's name in the message.
                foreach (string feature in this.FeaturesToInstall)
                {
                    if (this.FeaturesToRemove.Contains(feature))
                    {
                        throw new InvalidOperationException(
                            string.Format(
                            ConflictingFeaturesErrorMessageFormatString, feature));
                    }
                }
            }
        }
    }
}
