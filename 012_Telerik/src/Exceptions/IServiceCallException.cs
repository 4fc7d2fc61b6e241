namespace Telerik.Exceptions
{
    /// <summary>
    /// Represents an exception, thrown while calling rest or soap service.
    /// </summary>
    public interface IServiceCallException
    {
        /// <summary>
        /// Gets the url that was called.
        /// </summary>
        string Url { get; }
    }
}
