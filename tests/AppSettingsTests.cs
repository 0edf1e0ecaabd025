/*
 * Checks that AppSettings values survive a save and reload through the .cfg file beside the
 * running executable, and how Load reacts to hand-written files. Tests either call Save or build
 * the file with WriteFile, then read it back through a new instance or Load. xUnit creates and
 * disposes a new instance per test, so Dispose removes each test's file.
 */
namespace Cobra.FileStore.Archiver.Tests
{
    /// <summary> Az AppSettings mentésének és betöltésének tesztjei. </summary>
	public class AppSettingsTests : System.IDisposable
	{
        /// <summary> A beállítási fájl neve a futtatható állomány mellett. </summary>
        private readonly string mFileName = System.Windows.Forms.Application.ExecutablePath + ".cfg";

        /// <summary> Törli a teszt által írt beállítási fájlt. </summary>
        public void Dispose()
        {
            // File.Delete does not throw when the file is absent, so the folder test, which writes
            // nothing, still disposes without an exception.
            System.IO.File.Delete(this.mFileName);
        }

        /// <summary> Beállítási fájlt ír a megadott Parameters tartalommal. </summary>
        private void WriteFile(string body)
        {
            // Callers pass only the inner elements, so the Load tests can build file shapes that
            // Save would not produce.
            System.IO.File.WriteAllText(this.mFileName, "<configuration>" + body + "</configuration>");
        }

        [Xunit.Fact]
        public void SqlLoginIsSavedEncodedAndLoadedBackWhole()
        {
            AppSettings settings = new AppSettings();
            settings.ServerName = "srv\\inst";
            settings.InitialCatalog = "Raktár";
            settings.TrustedConnection = false;
            settings.SqlUser = "sa";
            settings.SqlPassword = "Árvíztűrő tükörfúrógép";
            settings.TimeOut = 30;
            settings.Encrypt = true;
            settings.Save();

            // Decoding as Windows code page 1250 would show the accented password in readable form
            // if it were stored as plain text, so its absence shows it is stored transformed.
            string text = System.IO.File.ReadAllText(this.mFileName, System.Text.Encoding.GetEncoding(1250));
            Xunit.Assert.DoesNotContain("Árvíztűrő", text);
            // A second instance must give back the whole password, accents and space included, so
            // what Save writes has to turn back into the same text.
            AppSettings loaded = new AppSettings();
            Xunit.Assert.Equal("srv\\inst", loaded.ServerName);
            Xunit.Assert.Equal("Raktár", loaded.InitialCatalog);
            Xunit.Assert.False(loaded.TrustedConnection);
            Xunit.Assert.Equal("sa", loaded.SqlUser);
            Xunit.Assert.Equal("Árvíztűrő tükörfúrógép", loaded.SqlPassword);
            Xunit.Assert.Equal(30, loaded.TimeOut);
            Xunit.Assert.True(loaded.Encrypt);
        }

        [Xunit.Fact]
        public void TrustedConnectionSavesNoUserOrPassword()
        {
            AppSettings settings = new AppSettings();
            settings.ServerName = "srv";
            settings.TrustedConnection = true;
            // User and password are set on purpose, to show that a trusted connection drops them
            // when saving.
            settings.SqlUser = "sa";
            settings.SqlPassword = "secret";
            settings.Save();

            string text = System.IO.File.ReadAllText(this.mFileName);
            // The cleared values are expected as self-closing empty elements.
            Xunit.Assert.Contains("<SqlUser />", text);
            Xunit.Assert.Contains("<SqlPassword />", text);
            AppSettings loaded = new AppSettings();
            Xunit.Assert.True(loaded.TrustedConnection);
            Xunit.Assert.Equal(string.Empty, loaded.SqlUser);
            Xunit.Assert.Equal(string.Empty, loaded.SqlPassword);
        }

        [Xunit.Fact]
        public void AppDataFolderIsCreatedForCompanyAndProduct()
        {
            string folder = AppSettings.AppDataFolder;
            Xunit.Assert.True(System.IO.Directory.Exists(folder));
            string companyFolder = System.IO.Path.GetDirectoryName(folder);
            // Two levels up: the product folder sits in a company folder, which must sit directly
            // in the roaming ApplicationData folder.
            Xunit.Assert.Equal(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), System.IO.Path.GetDirectoryName(companyFolder));
            Xunit.Assert.NotEqual(string.Empty, System.IO.Path.GetFileName(folder));
        }

        [Xunit.Fact]
        public void DefaultsAreResetOnceParametersIsFound()
        {
            AppSettings settings = new AppSettings();
            settings.InitialCatalog = "old";
            settings.SqlUser = "sa";
            settings.SqlPassword = "secret";
            settings.TrustedConnection = false;
            settings.TimeOut = 30;
            settings.Encrypt = true;
            // The file holds only ServerName, so each property set above must fall back to its
            // default.
            this.WriteFile("<Parameters><ServerName>srv</ServerName></Parameters>");

            settings.Load();
            Xunit.Assert.Equal("srv", settings.ServerName);
            Xunit.Assert.Equal(string.Empty, settings.InitialCatalog);
            Xunit.Assert.Equal(string.Empty, settings.SqlUser);
            Xunit.Assert.Equal(string.Empty, settings.SqlPassword);
            Xunit.Assert.True(settings.TrustedConnection);
            // Expected defaults are empty strings, a trusted connection, a timeout of 0 and no
            // encryption.
            Xunit.Assert.Equal(0, settings.TimeOut);
            Xunit.Assert.False(settings.Encrypt);
        }

        /// <summary>
        /// One case has no Parameters element and one has two; either way Load must keep the
        /// ServerName set before it.
        /// </summary>
        [Xunit.Theory]
        [Xunit.InlineData("<Other><ServerName>new</ServerName></Other>")]
        [Xunit.InlineData("<Parameters><ServerName>new</ServerName></Parameters><Parameters><ServerName>new</ServerName></Parameters>")]
        public void FileWithoutExactlyOneParametersChangesNothing(string body)
        {
            AppSettings settings = new AppSettings();
            settings.ServerName = "srv";
            this.WriteFile(body);

            settings.Load();
            Xunit.Assert.Equal("srv", settings.ServerName);
        }
	}
}
