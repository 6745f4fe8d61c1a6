/*
 * Reads a solution file line by line, records the full path of every C# or VB project it lists,
 * and loads each of those project files to find web projects. Each project's text goes to
 * WebProject.Create, and only non-null results are kept. Both collections grow with each call to
 * Read and are never cleared, so reading a second solution adds to the first.
 */
namespace Helpers.VisualStudio {
    using Helpers.Extensions;
    using System;
    using System.Collections.Generic;
    using System.IO;

    [Serializable]
    public class Solution {

        /// <summary>
        /// Keyed by project name; Dictionary.Add throws ArgumentException if a name repeats, within
        /// one solution or across several Read calls.
        /// </summary>
        private Dictionary<string, string> _projectPaths = new Dictionary<string, string>();
        private List<WebProject> _webProjects = new List<WebProject>();

        #region Properties

        public Dictionary<string, string> ProjectPaths {
            get { return _projectPaths; }
        }

        public List<WebProject> WebProjects {
            get { return _webProjects; }
        }

        #endregion

        #region Constructor

        public Solution() {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Throws whatever StreamReader throws when the solution file or any listed project file is
        /// missing or unreadable, so one bad project path stops the rest of the solution from being
        /// read.
        /// </summary>
        public void Read(string fileName) {
            using (var reader = new StreamReader(fileName)) {
                string directory = Path.GetDirectoryName(fileName);
                while (!reader.EndOfStream) {
                    string lineText = reader.ReadLine();
                    if (lineText.IsNotNullOrEmpty() == false) {
                        continue;
                    }
                    // Only lines beginning with "Project" are parsed, matched case-sensitively;
                    // the name is the part after "=" with quotes blanked out and trimmed, and the
                    // path is the first quoted value after the first comma.
                    if (lineText.StartsWith("Project", StringComparison.Ordinal)) {
                        var projectName = lineText.Substring("=", ",");
                        projectName = projectName.Replace('"', ' ').Trim();
                        var filePath = lineText.Substring(",");
                        filePath = filePath.Substring("\"", "\"");
                        // Other entries, such as solution folders or other project types, are
                        // skipped without being recorded.
                        if (filePath.EndsWith(".csproj", StringComparison.OrdinalIgnoreCase) ||
                            filePath.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase)) {
                            // Relative project paths are resolved against the solution file's own
                            // folder, not the current directory.
                            filePath = Path.GetFullPath(Path.Combine(directory, filePath));
                            _projectPaths.Add(projectName, filePath);
                            using (var projectReader = new StreamReader(filePath)) {
                                string projectText = projectReader.ReadToEnd();
                                var webProject = WebProject.Create(projectName, filePath, projectText);
                                if (webProject == null) {
                                    continue;
                                }
                                _webProjects.Add(webProject);
                            }
                        }
                    }
                }
            }
        }

        #endregion
        
    }
}
