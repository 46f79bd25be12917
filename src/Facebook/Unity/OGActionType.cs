namespace Facebook.Unity {

    /// <summary>
    /// Open Graph Action types.
    /// </summary>
    public enum OGActionType {
        /// <summary>
        /// Open Graph action verbs; member order fixes their integer values.
        /// </summary>
        SEND,
        ASKFOR,
        TURN
    }
}
