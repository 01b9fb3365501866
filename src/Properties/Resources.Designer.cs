namespace BvmsDesktop.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode()]
    [CompilerGenerated()]
    public class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("BvmsDesktop.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Configuration Client.
        /// </summary>
        public static string ConfigClient
        {
            get
            {
                return ResourceManager.GetString("ConfigClient", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Configuration Wizard.
        /// </summary>
        public static string ConfigWizard
        {
            get
            {
                return ResourceManager.GetString("ConfigWizard", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Software Center.
        /// </summary>
        public static string DipSwCenter
        {
            get
            {
                return ResourceManager.GetString("DipSwCenter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string Error
        {
            get
            {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Failed to load the text file {0}..
        /// </summary>
        public static string FailedToLoadTextFile
        {
            get
            {
                return ResourceManager.GetString("FailedToLoadTextFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Failed to start the process: .
        /// </summary>
        public static string FailedToStartProcess
        {
            get
            {
                return ResourceManager.GetString("FailedToStartProcess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operator Client.
        /// </summary>
        public static string OperatorClient
        {
            get
            {
                return ResourceManager.GetString("OperatorClient", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The file type {0} is not supported. Use a .txt or .rtf file..
        /// </summary>
        public static string UnsupportedFileType
        {
            get
            {
                return ResourceManager.GetString("UnsupportedFileType", resourceCulture);
            }
        }
    }
}
