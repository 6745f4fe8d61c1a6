/*
 * Describes one conditional property block of an MSBuild project file: the block's Condition text
 * sets the configuration and platform flags, and its child elements give the output path.
 * Instances come from the Create factory, which WebProject.Create calls for each child of the
 * project root, or from the public constructor, which leaves every flag false and the path null.
 */
namespace Helpers.VisualStudio {
    using Helpers.Extensions;
    using System;
    using System.Xml;

    [Serializable]
    public class ProjectPlatform {
        
        private bool _isDebug;
        private bool _isRelease;
        private bool _isAnyCpu;
        private bool _isX86;
        private string _outputPath;

        #region Properties

        public bool IsDebug {
            get { return _isDebug; }
            set { _isDebug = value; }
        }

        public bool IsRelease {
            get { return _isRelease; }
            set { _isRelease = value; }
        }

        public bool IsAnyCpu {
            get { return _isAnyCpu; }
            set { _isAnyCpu = value; }
        }

        public bool IsX86 {
            get { return _isX86; }
            set { _isX86 = value; }
        }

        public string OutputPath {
            get { return _outputPath; }
            set { _outputPath = value; }
        }

        #endregion

        #region Constructor
        
        public ProjectPlatform() {
        }

        /// <summary>
        /// Each flag is a case-insensitive substring test on the whole condition, so the flags are
        /// independent; for example, " '$(Configuration)|$(Platform)' == 'Release|x86' " sets
        /// IsRelease and IsX86 and leaves IsDebug and IsAnyCpu false.
        /// </summary>
        private ProjectPlatform(XmlNode propertyGroupNode, XmlAttribute conditionAttribute) {
            string conditionText = conditionAttribute.Value;
            _isDebug = conditionText.IndexOf("Debug", StringComparison.OrdinalIgnoreCase) >= 0;
            _isRelease = conditionText.IndexOf("Release", StringComparison.OrdinalIgnoreCase) >= 0;
            _isAnyCpu = conditionText.IndexOf("AnyCPU", StringComparison.OrdinalIgnoreCase) >= 0;
            _isX86 = conditionText.IndexOf("x86", StringComparison.OrdinalIgnoreCase) >= 0;
            
            // Every child named OutputPath is examined, so when several have text, the last
            // non-empty one wins; empty ones never overwrite an earlier value.
            foreach (XmlNode node in propertyGroupNode.ChildNodes) {
                if (node.Name.Equals("OutputPath", StringComparison.OrdinalIgnoreCase)) {
                    string outputPathText = node.InnerText;
                    if (outputPathText.IsNullOrEmpty()) {
                        continue;
                    }
                    _outputPath = outputPathText.Trim();
                    continue;
                }
            }
        }

        /// <summary>
        /// Any node with a Condition attribute qualifies, not only PropertyGroup elements; null
        /// input or no attributes gives null.
        /// </summary>
        public static ProjectPlatform Create(XmlNode xmlNode) {
            if (xmlNode == null) { return null; }
            if (xmlNode.Attributes.IsNullOrEmpty()) { return null; }

            // The attribute name is matched case-insensitively, and the first Condition attribute
            // found decides the flags.
            foreach (XmlAttribute conditionAttribute in xmlNode.Attributes) {
                if (conditionAttribute.Name.Equals("Condition", StringComparison.OrdinalIgnoreCase) == false) {
                    continue;
                }
                return new ProjectPlatform(xmlNode, conditionAttribute);
            }

            return null;
        }

        #endregion

    }
}
