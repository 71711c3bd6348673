/*
 * Runs MainModule.Main in process and checks the state it leaves: data source, project list,
 * online mode, round and user ids, and the UI culture taken from the round type's config. Each
 * test gets a fresh temp folder and reset statics; the redirect test instead starts a copied
 * program as a separate mono process.
 */
using Begehung.Core;
using ISH.XMLStructure;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace BegehungOffline.Tests
{
    /// <summary>
    /// Each start runs up to RunApp, where WPF, missing here, would open the main window.
    /// </summary>
    public class MainModuleTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string programFolder = AppDomain.CurrentDomain.BaseDirectory;

        public MainModuleTests()
        {
            // Static fields survive between tests, so each test starts offline with no path and no
            // data source.
            MainModule.IsOnline = false;
            MainModule.RGDataPath = string.Empty;
            MainModule.DataSource = null;
            DBLayer.DataSource = null;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static void Start(params string[] args)
        {
            var e = Assert.Throws<FileNotFoundException>(() => MainModule.Main(args));
            Assert.Contains("PresentationFramework", e.Message);
        }

        /// <summary>
        /// An .sdf from Schema.sql with the rounds (id, type, ...) and a LanguageCulture for each (type, language, ...).
        /// </summary>
        private string MakeSdf(object[] rounds, params object[] languages)
        {
            var ds = new ISHSqlCEServerDS(Path.Combine(folder, "RG.sdf"));
            // Schema.sql is run one statement at a time, split at each semicolon; the blank text
            // after the last one is skipped.
            foreach (var statement in File.ReadAllText(Path.Combine(programFolder, "Schema.sql")).Split(';'))
            {
                if (statement.Trim().Length > 0)
                {
                    ds.GetDataTable(statement);
                }
            }

            // Both arrays are read in pairs, e.g. { id, 2 } is one round of type 2, so each needs
            // an even length.
            for (int i = 0; i < rounds.Length; i += 2)
            {
                ds.GetDataTable("INSERT INTO RUNDGANG VALUES (@p0, @p1)", rounds[i], rounds[i + 1]);
            }

            for (int i = 0; i < languages.Length; i += 2)
            {
                ds.GetDataTable("INSERT INTO CONFIG VALUES ('LanguageCulture', @p0, @p1)", languages[i], languages[i + 1]);
            }

            return ds.File;
        }

        [Theory]
        [InlineData(2, "en-GB")]
        [InlineData(1, "de-AT")]
        public void OfflineStartOpensTheFoldersSdfInTheLanguageOfItsRoundsType(int configuredType, string expected)
        {
            // The round has type 2, so configuredType 2 finds en-GB, while 1 leaves no row for
            // type 2 and de-AT is expected.
            var sdf = MakeSdf(new object[] { Guid.NewGuid(), 2 }, configuredType, "en-GB", 3, "fr-FR");

            Start("-d", folder);

            Assert.Equal(sdf, ((ISHSqlCEServerDS)DBLayer.DataSource).File);
            var project = (XMLProject)Assert.Single(XMLProject.XMLProjects);
            Assert.True(project.Active && project.Name == "BGH");
            Assert.Same(DBLayer.DataSource, Assert.Single(project.DataSources));
            Assert.Equal(expected, CultureInfo.CurrentUICulture.Name);
        }

        [Fact]
        public void OfflineStartCreatesAMissingFolder()
        {
            var missing = Path.Combine(folder, "RGData");

            Start("-d", missing);

            Assert.True(Directory.Exists(missing));
            // An empty new folder holds no sdf, so no data source is set.
            Assert.Null(DBLayer.DataSource);
        }

        [Fact]
        public void StartWithoutArgumentsCreatesTheDefaultFolder()
        {
            // The default folder lies beside the program folder under AppData/RGData; it is
            // deleted first so the check proves Main created it.
            var rgData = Path.Combine(programFolder, "..", "AppData", "RGData");
            if (Directory.Exists(rgData))
            {
                Directory.Delete(rgData, true);
            }

            Start();

            Assert.True(Directory.Exists(rgData));
        }

        [Fact]
        public void OnlineStartOpensTheNamedProjectsRound()
        {
            var round = Guid.NewGuid();
            // The named round is the second one, of type 2, so en-GB rather than fr-FR is
            // expected.
            var sdf = MakeSdf(new object[] { Guid.NewGuid(), 1, round, 2 }, 1, "fr-FR", 2, "en-GB");
            var projectsXml = Path.Combine(programFolder, "..", "AppData", "Projects", "Projects.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(projectsXml));
            File.WriteAllText(projectsXml, "<Projects><Project GroupName='Sued' Name='Graz'><DataSource File='Graz.sdf'/></Project>"
                + "<Project GroupName='Nord' Name='Wien'><DataSource File='" + sdf + "'/></Project></Projects>");

            // The project key is given in other letter case, so the lookup must ignore case to
            // match Nord\Wien.
            Start("-p", @"nord\WIEN", "-rg", round.ToString(), "-u", "7");

            Assert.True(MainModule.IsOnline);
            Assert.Equal(sdf, ((ISHSqlCEServerDS)MainModule.DataSource).File);
            Assert.Equal(round, MainModule.RgId);
            Assert.Equal(7, MainModule.UserId);
            Assert.Equal("en-GB", CultureInfo.CurrentUICulture.Name);

            // Cleared so the next assertion shows that an unknown project sets no data source.
            MainModule.DataSource = null;
            Start("-p", @"Nord\Linz", "-rg", round.ToString());

            Assert.Null(MainModule.DataSource);
        }

        [Fact]
        public void RedirectStartsTheProgramInRGOfflineWithTheSameArguments()
        {
            var outer = Path.Combine(folder, "Program");
            var inner = Path.Combine(outer, "RGOffline");
            Directory.CreateDirectory(inner);
            // The program is copied to Program and Program/RGOffline so the outer copy has an
            // inner one to redirect to.
            foreach (var file in Directory.GetFiles(programFolder))
            {
                File.Copy(file, Path.Combine(outer, Path.GetFileName(file)));
                File.Copy(file, Path.Combine(inner, Path.GetFileName(file)));
            }

            var rgData = Path.Combine(folder, "RG Data");
            // Passing a path with a space checks that it reaches the inner program as one
            // argument.
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(outer, "BegehungOffline.exe") + "\" -d \"" + rgData + "\"") { UseShellExecute = false });
            process.WaitForExit();

            Assert.Equal(0, process.ExitCode);
            // The outer process may exit before the inner one creates the folder, so this waits up
            // to 600 × 100 ms = 60 s.
            for (int i = 0; i < 600 && !Directory.Exists(rgData); i++)
            {
                Thread.Sleep(100);
            }

            Assert.True(Directory.Exists(rgData));
            Assert.False(Directory.Exists(Path.Combine(outer, "AppData", "RGData")));
            Assert.False(Directory.Exists(Path.Combine(folder, "AppData", "RGData")));
        }
    }
}
