namespace Facebook.Unity {
    /// <summary>
    /// This should not be used.  It is not considered a result, but used as an intermediary class.
    /// </summary>
    internal interface IInternalResult : IResult {
        /// <summary>
        /// Identifies which pending callback this result is routed to.
        /// </summary>
        string CallbackId { get; }
    }
}
