namespace ApplicationSettings
{
    public static class AppSettings
    {
        /// <summary>
        /// The application's folder, relative to the user's application-data folder.
        /// </summary>
        public static string AppDataFolder
        {
            get { return "NetworkPing"; }
        }
    }
}
