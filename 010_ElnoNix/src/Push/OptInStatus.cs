namespace ElnoNix.Push
{
    /// <summary>
    /// Starts at NotPrompted until the user answers.
    /// </summary>
    public enum OptInStatus
    {
        /// User has not been prompted.
        NotPrompted,
        /// User has optin to push.
        OptIn,
        /// User has optout from push.
        OptOut,
        /// The same answers under the names the app uses.
        OptedIn = OptIn,
        OptedOut = OptOut,
    };
}
