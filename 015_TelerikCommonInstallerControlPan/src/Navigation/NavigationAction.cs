namespace Telerik.CommonInstaller.ControlPanel.Navigation
{
    /// <summary>
    /// Describes the actions available during the execution of a navigation step.
    /// </summary>
    public enum NavigationAction
    {
        /// <summary>
        /// Represents the "Login" navigation action.
        /// </summary>
        Login,
        /// <summary>
        /// Represents the "Register" navigation action.
        /// </summary>
        Register,
        /// <summary>
        /// Represents the "Home" navigation action.
        /// </summary>
        Home,
        /// <summary>
        /// Represents the "Products" navigation action.
        /// </summary>
        Products,
        /// <summary>
        /// Represents the "HomeOrProducts" navigation action.
        /// </summary>
        HomeOrProducts,
        /// <summary>
        /// Represents the "Subscriptions" navigation action.
        /// </summary>
        Subscriptions,
        /// <summary>
        /// Represents the "Back" navigation action.
        /// </summary>
        Back,
        /// <summary>
        /// Represents the "Preview" navigation action.
        /// </summary>
        Preview,
        /// <summary>
        /// Represents the "Install" navigation action.
        /// </summary>
        Install
    }
}
