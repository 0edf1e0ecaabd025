/*
 * Holds the database connection settings (catalog, server, SQL login, trust mode, timeout,
 * encryption) and persists them as an XML file named after the running executable. The constructor
 * sets the file name and calls Load, so a new instance already holds the stored values, or the
 * field initializers if the file is missing or unreadable. Save writes a "configuration" root with
 * a single "Parameters" section, and Load reads that section back by element name. The password
 * passes through Archiver.EncodePassword when written and Archiver.DecodePassword when read.
 */
using System.Windows.Forms;

namespace Cobra.FileStore.Archiver
{
    /// <summary> Az program beállítások eltárolására szolgáló osztály. </summary>
	public class AppSettings
	{		
	    #region	Private data members...

	    	/// <summary>
	    	/// Static cache shared by every instance; it is filled on the first read of
	    	/// AppDataFolder.
	    	/// </summary>
	    	private static string mAppDataFolder = string.Empty;
	    	private string mFileName = string.Empty;	/* Az XML fájlnév */
	    	/// <summary>
	    	/// Element name used by both Load and Save, so the two stay matched.
	    	/// </summary>
	    	private string mSectionParameters = "Parameters";	/* Az XML node név */
	    
        #endregion

        #region	Public properties...

        /// <summary> Adatbank neve. </summary>
        public string InitialCatalog = string.Empty;

        /// <summary> Szervernév adatbank eléréshez. </summary>
        public string ServerName = string.Empty;
     
        /// <summary> SQL felhasználónév. </summary>
        public string SqlUser = string.Empty;

        /// <summary> SQL Felhasználó jelszava. </summary>
        public string SqlPassword = string.Empty;
        
        /// <summary> NT felhasználó. </summary>
        public bool TrustedConnection = true;
        
        /// <summary> Idle input time-out. </summary>
        public int TimeOut = 0;
        
        /// <summary> Kapcsolat titkosítása </summary>
        public bool Encrypt = false;
		
        /// <summary> Az alkalmazás adatállományok tárolási helye. </summary>
        public static string AppDataFolder
        {
            get
            {
                // The path is built only once; later reads return the cached value without
                // touching the disk.
                if (string.IsNullOrEmpty(mAppDataFolder))
                {
                    // Produces ApplicationData\CompanyName\ProductName, with both names taken from
                    // the WinForms Application class, and creates the folder if it does not exist.
                    mAppDataFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Application.CompanyName);
                    mAppDataFolder = System.IO.Path.Combine(mAppDataFolder, Application.ProductName);
                    if (!System.IO.Directory.Exists(mAppDataFolder))
                    {
                        System.IO.Directory.CreateDirectory(mAppDataFolder);
                    }
                }
                return mAppDataFolder;
            }
        }
		
        #endregion
        
        /// <summary> Konstruktor az osztály példányosításához. </summary>
        public AppSettings()
        {
            // For example, "C:\App\Archiver.exe" becomes "C:\App\Archiver.exe.cfg", next to the
            // executable rather than under AppDataFolder.
            mFileName = string.Format("{0}.{1}", Application.ExecutablePath, "cfg");
            Load();
        }

        /// <summary> Betölti az application konfigurációs paramétereket. </summary>
        public void Load()
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // A null resolver stops the document from fetching external resources such as DTDs
                // while loading.
                doc.XmlResolver = null;
                doc.Load(this.mFileName);
                System.Xml.XmlNode docEl = doc.DocumentElement;
                System.Xml.XmlNode node = null;
                // The root element's name is not checked; only a single direct "Parameters" child
                // is accepted, and zero or several leave node null so nothing is changed.
                System.Xml.XmlNodeList xmlList = docEl.SelectNodes(this.mSectionParameters);
                if (xmlList.Count == 1)
                {
                    node = xmlList.Item(0);
                }
                if (node != null)
                {
                    #region	Default értékeket állítunk be...

                    // Defaults are reset only once the section is found; each value below is then
                    // overwritten only if its element appears exactly once.
                    this.InitialCatalog = string.Empty;
                    this.ServerName = string.Empty;
                    this.SqlUser = string.Empty;
                    this.SqlPassword = string.Empty;
                    this.TimeOut = 0;
                    this.TrustedConnection = true;
                    this.Encrypt = false;
                    #endregion
                    xmlList = node.SelectNodes("InitialCatalog");
                    if (xmlList.Count == 1)
                    {
                        this.InitialCatalog = xmlList.Item(0).InnerText;
                    }
                    xmlList = node.SelectNodes("ServerName");
                    if (xmlList.Count == 1)
                    {
                        this.ServerName = xmlList.Item(0).InnerText;
                    }
                    xmlList = node.SelectNodes("SqlUser");
                    if (xmlList.Count == 1)
                    {
                        this.SqlUser = xmlList.Item(0).InnerText;
                    }
                    // Values are parsed with Convert, so text such as "yes" throws. The empty
                    // catch then abandons the load, and the fields keep whatever was set up to
                    // that point.
                    xmlList = node.SelectNodes("TrustedConnection");
                    if (xmlList.Count == 1)
                    {
                        this.TrustedConnection = System.Convert.ToBoolean(xmlList.Item(0).InnerText);
                    }
                    xmlList = node.SelectNodes("Encrypt");
                    if (xmlList.Count == 1)
                    {
                        this.Encrypt = System.Convert.ToBoolean(xmlList.Item(0).InnerText);
                    }
                    // TrustedConnection is read before this block, so the password is considered
                    // only for SQL logins; the order of elements in the file does not matter.
                    if (!this.TrustedConnection)
                    {
                        xmlList = node.SelectNodes("SqlUser");
                        if (xmlList.Count == 1)
                        {
                            this.SqlUser = xmlList.Item(0).InnerText;
                        }
                        xmlList = node.SelectNodes("SqlPassword");
                        if (xmlList.Count == 1)
                        {
                            // The password is decoded only when both its text and SqlUser are
                            // non-empty; otherwise SqlPassword stays empty.
                            if (!string.IsNullOrEmpty(xmlList.Item(0).InnerText) && !string.IsNullOrEmpty(this.SqlUser))
                            {
                                this.SqlPassword = Archiver.DecodePassword(xmlList.Item(0).InnerText);
                            }
                        }
                    }
                    xmlList = node.SelectNodes("TimeOut");
                    if (xmlList.Count == 1)
                    {
                        // A non-numeric value throws here and is swallowed, leaving TimeOut at 0.
                        this.TimeOut = System.Convert.ToInt32(xmlList.Item(0).InnerText);
                    }
                }	
            }
            catch
            {
            }
        }

        /// <summary> Menti az application konfigurációs paramétereket. </summary>
        public void Save()
        {
            // Code page 1250 sets the file's encoding, and the encoding name is written into the
            // XML declaration.
            using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(this.mFileName, System.Text.Encoding.GetEncoding(1250)))
            {
                try
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    // Passing true adds standalone="yes" to the declaration.
                    writer.WriteStartDocument(true);
                    writer.WriteComment("Cobra configuration file");
                    // Load does not depend on this name, only on the "Parameters" child beneath
                    // it.
                    writer.WriteStartElement("configuration");
                    this.Save(writer);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }
                catch (System.Exception)
                {
                    // Failures propagate to the caller; the using block still disposes the writer,
                    // which may leave a partly written file.
                    throw;
                }
            }
        }
        
        /// <summary> Menti az application konfigurációs paramétereket. </summary>
        private void Save(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(this.mSectionParameters);
            writer.WriteElementString("InitialCatalog", this.InitialCatalog);
            writer.WriteElementString("ServerName", this.ServerName);
            // Credentials are written only for SQL logins.
            if (!TrustedConnection)
            {
                writer.WriteElementString("SqlUser", this.SqlUser);
                writer.WriteElementString("SqlPassword", Archiver.EncodePassword(this.SqlPassword));
            }
            else
            {
                // In trusted mode, empty elements replace any stored user and password, so
                // switching back to a SQL login later requires entering them again.
                writer.WriteElementString("SqlUser", string.Empty);
                writer.WriteElementString("SqlPassword", string.Empty);
            }
            writer.WriteElementString("TimeOut", this.TimeOut.ToString());
            // bool.ToString writes "True" or "False", which Convert.ToBoolean in Load parses back.
            writer.WriteElementString("TrustedConnection", this.TrustedConnection.ToString());
            writer.WriteElementString("Encrypt", this.Encrypt.ToString());
            writer.WriteEndElement();
        }
    }
}
