namespace DashboardMelvotor.Helpers
{
    /// <summary>
    /// Bound from the "AppSettings" section of the configuration.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// The key that signs and validates the bearer tokens (HS256).
        /// </summary>
        public string Secret { get; set; }

        /// <summary>
        /// When false, AuthorizeAttribute lets every request pass.
        /// </summary>
        public bool CredentialsRequired { get; set; }
    }
}
