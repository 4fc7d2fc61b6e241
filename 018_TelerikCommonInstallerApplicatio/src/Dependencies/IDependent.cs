namespace Telerik.CommonInstaller.Application.Dependencies
{
    /// <summary>
    /// Represents an item that depends on another item.
    /// </summary>
    /// <typeparam name="T">The type of the depended item</typeparam>
    public interface IDependent<in T> where T : IDependent<T>
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this item is active.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Gets a value indicating whether this item is enabled.
        /// </summary>
        bool IsEnabled { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Enables this item.
        /// </summary>
        void Enable();

        /// <summary>
        /// Disables this item.
        /// </summary>
        void Disable();

        /// <summary>
        /// Returns true if this item is dependent on the provided item
        /// </summary>
        /// <param name="item">The other item to check.</param>
        /// <returns>True if this item is dependent on the provided one; otherwise false.</returns>
        bool DependOn(T item);

        #endregion
    }
}
