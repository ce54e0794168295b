namespace BRIDARIX.Logging.ApplicationMonitor.Connection.Models
{
    /// <summary>
    /// Numeric values are what gets serialized, since no string enum converter is configured; keep
    /// them stable.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// A critical/error status
        /// </summary>
        Error = 0,

        /// <summary>
        /// A success status
        /// </summary>
        Success = 1,

        /// <summary>
        /// Warning status
        /// </summary>
        Warning = 2
    }
}
