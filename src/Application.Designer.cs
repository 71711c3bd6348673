using Begehung.Core;
using ISH.BLL.Localization;
using ISH.XMLStructure;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace BegehungOffline
{
    internal sealed class MainModule
    {
        [STAThread]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public static void Main(string[] args)
        {
            var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RGOffline", "BegehungOffline.exe");
            if (System.IO.File.Exists(path))
            {
                // Each argument quoted, so that the inner program gets the same list
                Process.Start(path, string.Join(" ", Array.ConvertAll(args, arg => "\"" + Regex.Replace(Regex.Replace(arg, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"")));
                ProjectData.EndApp();
            }

            Startup(args);
        }

        private static int Startup(string[] args)
        {
            if (args != null && args.Length >= 4)
            {
                IsOnline = true;
                string projectName = args[1];
                string rgIdString = args[3];
                string currentUserIdString = null;
                if (args.Length >= 6)
                {
                    currentUserIdString = args[5];
                }

                XMLProject my_xmlProject = default;
                string projectsXMLPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\AppData\Projects\Projects.xml");
                if (File.Exists(projectsXMLPath))
                {
                    XMLProject.LoadProjects(projectsXMLPath);
                    foreach (XMLProject item in XMLProject.XMLProjects)
                    {
                        if ((item.GroupName + @"\" + item.Name).ToLower() == projectName.ToLower())
                        {
                            my_xmlProject = item;
                            break;
                        }
                    }
                }

                if (my_xmlProject != null)
                {
                    DataSource = my_xmlProject.DefaultDataSource;
                    RgId = new Guid(rgIdString);
                    UserId = !string.IsNullOrEmpty(currentUserIdString) ? Conversions.ToInteger(currentUserIdString) : 0;

                    my_xmlProject.Active = false;
                    my_xmlProject.Active = true;
                    InitializeLanguage(DataSource, RgId);
                }
            }
            else if (args != null && args.Length == 2)
            {
                RGDataPath = args[1];
            }
            else
            {
                DirectoryInfo programDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                RGDataPath = Path.Combine(programDir.Parent.FullName, @"AppData\RGData");
            }

            if (RGDataPath != string.Empty)
            {
                // If the directory doesn't exist, no SDF should be here
                if (!System.IO.Directory.Exists(RGDataPath))
                {
                    System.IO.Directory.CreateDirectory(RGDataPath);
                }

                // Here are only the offline sdf files
                var sdfFiles = System.IO.Directory.GetFiles(RGDataPath, "*.sdf");
                if (sdfFiles.Length > 0)
                {
                    var fds = new ISHSqlCEServerDS(sdfFiles[0]);

                    // This is necessary to let Begehung.Core work properly
                    Begehung.Core.DBLayer.DataSource = fds;

                    XMLProject my_project = new XMLProject("BGH");
                    XMLProject.XMLProjects = new ISH.ISHCollections.ISHHashArrayList();
                    XMLProject.XMLProjects.Add(my_project, my_project.Name);
                    my_project.DataSources = new System.Collections.ArrayList();
                    my_project.DataSources.Add(fds);

                    my_project.Active = true;

                    InitializeLanguage(fds);
                }
            }

            RunApp();
            return 0;
        }

        /// <summary>
        /// Initializes the language of the run in progress.
        /// </summary>
        private static void InitializeLanguage(ISHDataSource ds, Guid? rundgangId = null)
        {
            var rundgang = rundgangId.HasValue ? Begehung.Core.DBLayer.SelectRundgang(ds, rundgangId.Value) : Begehung.Core.DBLayer.SelectRundgang(ds);

            var language = DefaultLanguage;

            if (rundgang != null && rundgang.Rows.Count > 0)
            {
                // First get the Type of the inspection
                var typeLanguage = Begehung.Core.DBLayer.SelectConfig(ds, DBLayer.ConfigKeys.LanguageCulture, Conversions.ToInteger(rundgang.Rows[0]["RG_TYP_ID"]));
                if (typeLanguage != string.Empty) { language = typeLanguage; }
            }

            ISHResourceManager.Initialize(ds, language);
        }

        private const string DefaultLanguage = "de-AT";
        public static ISHDataSource DataSource = default;
        public static Guid RgId = default;
        public static int? UserId = default;
        public static bool IsOnline = false;
        public static string RGDataPath = string.Empty;
        private static void RunApp()
        {
            System.Windows.Application app = new System.Windows.Application();
            app.DispatcherUnhandledException += Application_DispatcherUnhandledException;

            if (IsOnline)
            {
                app.Properties.Add("IsOnline", IsOnline);
                app.Properties.Add("DataSource", DataSource);
                app.Properties.Add("RgId", RgId);
                if (UserId != null)
                {
                    app.Properties.Add("UserId", UserId);
                }
            }
            else
            {
                app.Properties.Add("RGDataPath", RGDataPath);
            }

            app.StartupUri = new Uri("pack://application:,,,/Begehung.Core;component/BegehungEdit/ModernMain.xaml");
            app.Run();
        }

        private static void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Microsoft.VisualBasic.Interaction.MsgBox(e.Exception.ToString(), Microsoft.VisualBasic.MsgBoxStyle.Exclamation, "Unbekannter Fehler...");
        }
    }

    internal class Application : System.Windows.Application
    {
        public Application()
        {
        }

        internal Microsoft.VisualBasic.ApplicationServices.AssemblyInfo Info
        {
            [DebuggerHidden]
            get
            {
                return new Microsoft.VisualBasic.ApplicationServices.AssemblyInfo(System.Reflection.Assembly.GetExecutingAssembly());
            }
        }
    }
}

namespace BegehungOffline.My
{
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    internal sealed class MyProject
    {

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
        internal sealed class ThreadSafeObjectProvider<T>
            where T : new()
        {
            [System.ThreadStatic()]
            private static T m_ThreadStaticValue;
            internal T GetInstance
            {
                [DebuggerHidden]
                get
                {
                    if (m_ThreadStaticValue == null)
                    {
                        m_ThreadStaticValue = new T();
                    }

                    return m_ThreadStaticValue;
                }
            }

            [DebuggerHidden]
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider()
            {
            }
        }
    }
}
