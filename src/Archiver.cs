namespace Cobra.FileStore.Archiver
{
    /// <summary> A beállítási fájlban tárolt jelszó kódolását végző osztály. </summary>
	public class Archiver
	{
        /// <summary> Kódolja a jelszót (UTF-8 bájtok Base64 alakja). </summary>
        public static string EncodePassword(string password)
        {
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(password));
        }

        /// <summary> Visszafejti az EncodePassword által kódolt jelszót. </summary>
        public static string DecodePassword(string encoded)
        {
            return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(encoded));
        }
	}
}
