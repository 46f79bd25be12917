namespace Facebook.Unity.Mobile.Android {
    /// <summary>
    /// This mirrors a com.unity3d.player.UnityPlayer
    /// </summary>
    internal interface IAndroidJavaClass {
        /// <summary>
        /// The generic overload returns the static method's value; the other passes arguments.
        /// </summary>
        T CallStatic<T>(string methodName);

        void CallStatic(string methodName, params object[] args);
    }
}
