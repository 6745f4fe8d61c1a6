/*
 * Decides whether an MSBuild project file describes a web project served by IIS and, if so, builds
 * a WebProject with its name, paths, URL and Release platform settings. Create walks the direct
 * children of the project root in document order: children with a Condition attribute become
 * ProjectPlatform objects, and the ProjectExtensions child holds the web settings. Solution.Read
 * calls Create for each C# or VB project in a solution.
 */
namespace Helpers.VisualStudio {
    using Helpers.Extensions;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    [Serializable]
    public class WebProject {
        
        private string _folder;
        private Uri _uri;
        private ProjectPlatform _releaseAnyCpu;
        private ProjectPlatform _releaseX86;
        private string _name;
        private string _physicalPath;

        #region Properties

        public string Folder {
            get { return _folder; }
            set { _folder = value; }
        }

        public Uri Uri {
            get { return _uri; }
            set { _uri = value; }
        }

        public ProjectPlatform ReleaseAnyCpu {
            get { return _releaseAnyCpu; }
            set { _releaseAnyCpu = value; }
        }

        public ProjectPlatform ReleaseX86 {
            get { return _releaseX86; }
            set { _releaseX86 = value; }
        }

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public string PhysicalPath {
            get { return _physicalPath; }
            set { _physicalPath = value; }
        }

        #endregion

        #region Constructor

        public WebProject() {
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the text is empty, lacks the &lt;WebProjectProperties&gt; marker, has
        /// no root element, has UseIIS other than "True", has an empty or unparsable IISUrl, or has
        /// no ProjectExtensions child; malformed XML makes Load throw XmlException instead.
        /// </summary>
        public static WebProject Create(string name, string physicalPath, string projectFileText) {
            if (string.IsNullOrEmpty(projectFileText)) { return null; }
            // A plain-text check before parsing, so non-web projects are rejected without building
            // an XML document.
            if (projectFileText.IndexOf("<WebProjectProperties>", StringComparison.OrdinalIgnoreCase) < 0) { return null; }
            var xmlDocument = new XmlDocument();
            using (var stream = new StringReader(projectFileText)) {
                xmlDocument.Load(new XmlTextReader(stream));
            }
            XmlElement root = xmlDocument.DocumentElement;
            if (root == null) { return null; }
            
            ProjectPlatform releaseX86 = null;
            ProjectPlatform releaseAnyCpu = null;
            var projectPlatforms = new List<ProjectPlatform>();
            // Release platforms are kept only if they come before ProjectExtensions, because the
            // method returns as soon as that node passes its checks.
            foreach (XmlNode node in root.ChildNodes) {
                ProjectPlatform projectPlatform = ProjectPlatform.Create(node);
                if (projectPlatform != null) {
                    projectPlatforms.Add(projectPlatform);
                    
                    // There should only be 1 x86 return so this will capture the first and ignore any after that.
                    if (projectPlatform.IsRelease) {
                        // The ?? keeps the first Release x86 block; later matches are ignored. A
                        // block whose condition names both platforms fills both slots.
                        releaseX86 = releaseX86 ?? (projectPlatform.IsX86 ? projectPlatform : null);
                        releaseAnyCpu = releaseAnyCpu ?? (projectPlatform.IsAnyCpu ? projectPlatform : null);
                    }

                    continue;
                }

                // Matched case-sensitively, unlike the other name checks in this code.
                if (node.Name.Equals("ProjectExtensions")) {
                    
                    // We are just intrested in the WebProjectProperties.
                    string webProjectProperties = node.InnerXml.Substring("<WebProjectProperties>", "</WebProjectProperties>");
                    if (webProjectProperties.IsNullOrEmpty()) {
                        continue;
                    }
                    
                    // We are just intrested in the project if it is set to use IIS.
                    bool useIIS = webProjectProperties.Substring("<UseIIS>", "</UseIIS>").Trim().Equals("True", StringComparison.OrdinalIgnoreCase);
                    if (useIIS == false) {
                        continue;
                    }

                    // If there is no Url it will not be much use so we will kill it.
                    string iisUrl = (webProjectProperties.Substring("<IISUrl>", "</IISUrl>") ?? "").Trim();
                    if (iisUrl.IsNullOrEmpty()) {
                        continue;
                    }

                    // We will kill it if the format is not correct so that LocalWeb will know what to use. 
                    Uri uri = null;
                    if (Uri.TryCreate(iisUrl, UriKind.RelativeOrAbsolute, out uri) == false) {
                        continue;
                    }

                    // Folder is the directory holding the project file; either platform may be
                    // null if no matching Release block came first.
                    return new WebProject() {
                        _folder = Path.GetDirectoryName(physicalPath),
                        _name = name,
                        _physicalPath = physicalPath,
                        _releaseAnyCpu = releaseAnyCpu,
                        _releaseX86 = releaseX86,
                        _uri = uri,
                    };
                }
            }
            return null;
        }

        public override string ToString() {
            return _uri.AbsolutePath;
        }

        #endregion

    }
}
