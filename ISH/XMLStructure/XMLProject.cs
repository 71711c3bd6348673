/*
 * Reads a projects XML file into one shared keyed list, each project holding data sources built
 * from its DataSource elements. LoadProjects fills XMLProjects, which stays null until then.
 */
using ISH.ISHCollections;
using System.Collections;
using System.IO;
using System.Xml.Linq;

namespace ISH.XMLStructure
{
    /// <summary>
    /// A project of Projects.xml with its data sources.
    /// </summary>
    public class XMLProject
    {
        public static ISHHashArrayList XMLProjects;

        public XMLProject(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string GroupName { get; set; }
        public ArrayList DataSources { get; set; }
        public bool Active { get; set; }

        public ISHDataSource DefaultDataSource
        {
            // With no DataSource element the list is empty and this getter throws.
            get { return (ISHDataSource)DataSources[0]; }
        }

        /// <summary>
        /// Reads the Project elements of <paramref name="file"/>, each with its DataSource Files, into <see cref="XMLProjects"/>.
        /// </summary>
        public static void LoadProjects(string file)
        {
            XMLProjects = new ISHHashArrayList();
            foreach (var element in XDocument.Load(file).Root.Elements("Project"))
            {
                var project = new XMLProject((string)element.Attribute("Name"));
                project.GroupName = (string)element.Attribute("GroupName");
                project.DataSources = new ArrayList();
                foreach (var source in element.Elements("DataSource"))
                {
                    // Path.Combine keeps an absolute File unchanged and resolves a relative one
                    // against the XML file's folder.
                    project.DataSources.Add(new ISHSqlCEServerDS(Path.Combine(Path.GetDirectoryName(file), (string)source.Attribute("File"))));
                }

                // The key joins group and name with a backslash, e.g. Nord and Wien give
                // Nord\Wien.
                XMLProjects.Add(project, project.GroupName + @"\" + project.Name);
            }
        }
    }
}
