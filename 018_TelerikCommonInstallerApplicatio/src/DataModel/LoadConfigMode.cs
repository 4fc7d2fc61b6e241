namespace Telerik.CommonInstaller.Application.DataModel
{
    /// <summary>
    /// The modes for loading the configurations from the Environment.
    /// </summary>
    public enum LoadConfigMode
    {
        /// <summary>
        /// The complete.
        /// </summary>
        Complete = 0,

        /// <summary>
        /// The controller only.
        /// </summary>
        ControllerOnly = 1,

        /// <summary>
        /// The agent only.
        /// </summary>
        AgentOnly = 2
    }
}
