/*
 * Saves connection settings taken from the command line as SERVER CATALOG [USER [PASSWORD]], then
 * prints what a fresh AppSettings instance reports, along with the application data folder. With
 * fewer than two arguments nothing is saved and only the current values are printed.
 */
namespace Cobra.FileStore.Archiver.Example
{
    /// <summary> Példa: SERVER CATALOG [USER PASSWORD] mentése, majd a beállítások betöltése és kiírása. </summary>
	public class Program
	{
        /// <summary> A példa belépési pontja. </summary>
        public static void Main(string[] args)
        {
            if (args.Length >= 2)
            {
                AppSettings settings = new AppSettings();
                settings.ServerName = args[0];
                settings.InitialCatalog = args[1];
                // Exactly two arguments select a trusted connection and leave user and password
                // unset; three or more select an SQL login.
                settings.TrustedConnection = args.Length < 3;
                if (!settings.TrustedConnection)
                {
                    settings.SqlUser = args[2];
                    // Three arguments, e.g. srv db sa, give an empty password.
                    settings.SqlPassword = args.Length > 3 ? args[3] : string.Empty;
                }
                settings.Save();
            }
            AppSettings loaded = new AppSettings();
            System.Console.WriteLine("ServerName: {0}", loaded.ServerName);
            System.Console.WriteLine("InitialCatalog: {0}", loaded.InitialCatalog);
            System.Console.WriteLine("TrustedConnection: {0}", loaded.TrustedConnection);
            System.Console.WriteLine("SqlUser: {0}", loaded.SqlUser);
            System.Console.WriteLine("SqlPassword: {0}", loaded.SqlPassword);
            System.Console.WriteLine("TimeOut: {0}", loaded.TimeOut);
            System.Console.WriteLine("Encrypt: {0}", loaded.Encrypt);
            System.Console.WriteLine("AppDataFolder: {0}", AppSettings.AppDataFolder);
        }
	}
}
