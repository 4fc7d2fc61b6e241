namespace Telerik.CommonInstaller.ControlPanel.ViewModels
{
    using Telerik.CommonInstaller.Application.DataModel.Fields;
    using Telerik.CommonInstaller.ControlPanel.Navigation;
    using Telerik.CommonInstaller.InstallerUIBase.ViewModels;

    /// <summary>
    /// View-model for the field configuration page.
    /// </summary>
    /// <typeparam name="TField">The type of the field.</typeparam>
    public abstract class FieldConfigurationPageViewModelBase<TField> : ConfigurationPageViewModelBase
        where TField : IField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldConfigurationPageViewModelBase{TField}" /> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="previousPage">The previous page.</param>
        /// <param name="nextPage">The next page.</param>
        public FieldConfigurationPageViewModelBase(
            TField field,
            NavigationEventArgs previousPage,
            NavigationEventArgs nextPage)
            : base(previousPage, nextPage)
        {
            this.Field = field;
        }

        /// <summary>
        /// Gets the field.
        /// </summary>
        protected TField Field { get; private set; }
    }
}
