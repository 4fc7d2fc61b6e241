/*
 * Base for every installer field: it keeps the field info it was built from for subclasses and
 * requires each subclass to render its own argument string.
 */
using Telerik.CommonInstaller.DataModels.Installation;

namespace Telerik.CommonInstaller.Application.DataModel.Fields
{
    public abstract class Field : IField
    {
        public Field(InputFieldInfo fieldInfo)
        {
            FieldInfo = fieldInfo;
        }

        protected InputFieldInfo FieldInfo { get; private set; }

        public abstract string GetArguments();
    }
}
