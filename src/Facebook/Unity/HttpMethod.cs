namespace Facebook.Unity {
    /// <summary>
    /// HTTP methods for graph requests.
    /// </summary>
    public enum HttpMethod {
        /// <summary>
        /// GET is the first member, so it is the default value.
        /// </summary>
        GET,
        POST,
        DELETE
    }
}
