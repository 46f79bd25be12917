namespace Facebook.Unity.Mobile {
    using System;

    /// <summary>
    /// Mobile implementation of the API
    /// </summary>
    internal interface IMobileFacebook : IFacebook {
        /// <summary>
        /// Selects how share dialogs are presented.
        /// </summary>
        ShareDialogMode ShareDialogMode { get; set; }

        /// <summary>
        /// Invokes the app_invite canvas.
        /// </summary>
        /// <param name="appLinkUrl">App link URL.</param>
        /// <param name="previewImageUrl">Preview image URL.</param>
        /// <param name="callback">Callback.</param>
        void AppInvite(
            Uri appLinkUrl,
            Uri previewImageUrl,
            FacebookDelegate<IAppInviteResult> callback);

        /// <summary>
        /// The callback receives an IAppLinkResult describing any deferred app link.
        /// </summary>
        void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);
    }
}
