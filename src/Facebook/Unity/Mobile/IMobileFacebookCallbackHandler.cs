namespace Facebook.Unity.Mobile {
    /// <summary>
    /// Mobile implementation of the callback.
    /// </summary>
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler {
        /// <summary>
        /// Each receives the raw result message when its operation completes.
        /// </summary>
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);
    }
}
