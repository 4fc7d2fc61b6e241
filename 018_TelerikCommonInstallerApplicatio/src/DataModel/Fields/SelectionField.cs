/*
 * Stores one selection value and emits it under the property named in the field info, falling back
 * to Yes while nothing, or only an empty string, has been set.
 */
using Telerik.CommonInstaller.DataModels.Installation;
using Telerik.CommonInstaller.Installation.Helpers;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public class SelectionField : Field
    {
        private const string SelectionDefaultValue = "Yes";

        private string selection;

        public SelectionField(SelectionInputFieldInfo selectionInputFieldInfo) : base(selectionInputFieldInfo)
        {
        }

        public string Value
        {
            get
            {
                // Setting null or an empty string makes the getter return Yes again, so the field
                // never reports an empty value.
                if (string.IsNullOrEmpty(selection))
                {
                    return SelectionDefaultValue;
                }

                return selection;
            }
            set
            {
                selection = value;
            }
        }

        public override string GetArguments()
        {
            var selectionFieldInfo = (SelectionInputFieldInfo)FieldInfo;

            var argumentsContainer = new ArgumentsContainer();
            // Without a configured property name the container stays empty and no argument is
            // produced.
            if (!string.IsNullOrEmpty(selectionFieldInfo.SelectionProperty))
            {
                argumentsContainer[selectionFieldInfo.SelectionProperty] = Value;
            }

            return argumentsContainer.ToString();
        }
    }
}
