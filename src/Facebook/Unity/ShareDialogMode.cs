namespace Facebook.Unity {
    /// <summary>
    /// Share dialog modes.
    /// </summary>
    public enum ShareDialogMode {
        /// <summary>
        /// AUTOMATIC is the first member, so it is the default value.
        /// </summary>
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }
}
