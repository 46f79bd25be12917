namespace Facebook.Unity {
    /// <summary>
    /// Delegate for initialization
    /// </summary>
    public delegate void InitDelegate();

    /// <summary>
    /// Delegate for a callback recieving the result of a Facebook request.
    /// </summary>
    /// <param name="result">An object containing the returned data</param>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Delegate for a callback when the game is shown or hidden.
    /// </summary>
    /// <param name="isUnityShown">Whether the game is shown</param>
    public delegate void HideUnityDelegate(bool isUnityShown);
}
