using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;
using System.IO;

namespace Belsarel.VI.Core.Imaging.FileSystem
{
    /// <summary>
    /// Folder imaging device config.
    /// </summary>
    [DataContract]
    public class FolderImagingDeviceConfig : ImagingDeviceConfig
    {
        /// <summary>
        /// The default name.
        /// </summary>
		public static readonly string DefaultName = "FolderImagingDeviceConfig";

		/// <summary>
		/// Fallback search pattern, used when the configured one is empty.
		/// </summary>
		static readonly string DefaultMask = "*";
        static readonly string DefaultArchiveDirectoryNamePrefix = "";
        /// <summary>
        /// Files per archive folder before a new timestamped folder is started.
        /// </summary>
        const int defaultArchiveFilesPerDirectory = 1000;
        /// <summary>
        /// Milliseconds to wait for a file or a readable image; OnDeserializing applies it before
        /// the stored value is read.
        /// </summary>
        const int defaultTimeout = 500;

        string name = DefaultName;

        string sourcePath;
        string searchPattern = DefaultMask;
        bool recursive;
        ActionAfterCapture actionAfterCapture;
        /// <summary>
        /// An empty value means an "Archive" folder under SourcePath.
        /// </summary>
        string archivePath = "";
        string archiveDirectoryNamePrefix = DefaultArchiveDirectoryNamePrefix;
        int archiveFilesPerDirectory = defaultArchiveFilesPerDirectory;

        public override string Name { get => this.name; set => this.name = value; }

        /// <summary>
        /// Gets or sets the source path.
        /// </summary>
        /// <value>The source path.</value>
        [DataMember(Name = "sourcePath")]
        public string SourcePath
        {
            get
            {
                return sourcePath;
            }
            set
            {
                sourcePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the search pattern.
        /// </summary>
        /// <value>The search pattern.</value>
        [DataMember(Name = "searchPattern")]
        public string SearchPattern
        {
            get
            {
                return searchPattern;
            }
            set
            {
                searchPattern = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether search subdirectories.
        /// </summary>
        /// <value><c>true</c> if search subdirectories; otherwise, <c>false</c>.</value>
        [DataMember(Name = "recursive")]
        public bool Recursive
        {
            get
            {
                return recursive;
            }
            set
            {
                recursive = value;
            }
        }

        /// <summary>
        /// Gets or sets the action after capture.
        /// </summary>
        /// <value>The action after capture.</value>
        [DataMember(Name = "actionAfterCapture")]
        public ActionAfterCapture ActionAfterCapture
        {
            get
            {
                return actionAfterCapture;
            }
            set
            {
                actionAfterCapture = value;
            }
        }

        /// <summary>
        /// Gets or sets the archive path only Action Archive.
        /// </summary>
        /// <value>The archive path.</value>
        [DataMember(Name = "archivePath")]
        public string ArchivePath
        {
            get
            {
                return archivePath;
            }
            set
            {
                archivePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the archive directory name prefix only Action Archive.
        /// </summary>
        /// <value>The archive directory prefix.</value>
        [DataMember(Name = "archiveDirectoryNamePrefix")]
        public string ArchiveDirectoryNamePrefix
        {
            get
            {
                return archiveDirectoryNamePrefix;
            }
            set
            {
                archiveDirectoryNamePrefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the archive files per directory only Action Archive.
        /// </summary>
        /// <value>The archive files per directory.</value>
        [DataMember(Name = "archiveFilesPerDirectory")]
        public int ArchiveFilesPerDirectory
        {
            get
            {
                return archiveFilesPerDirectory;
            }
            set
            {
                archiveFilesPerDirectory = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Belsarel.VI.Core.Imaging.FileSystem.FolderImagingDeviceConfig"/> class.
        /// </summary>
        public FolderImagingDeviceConfig() : base(defaultTimeout)
        {
        }

        /// <summary>
        /// Validate this instance.
        /// </summary>
        public void Validate()
        {
            if (!string.IsNullOrEmpty(SourcePath))
            {
                // Gives a full path, so the device can compare file paths against it by plain
                // string matching.
                SourcePath = Path.GetFullPath(SourcePath);
            }

            // An empty pattern would match nothing useful, so the default matching all files is
            // used instead.
            if (string.IsNullOrEmpty(this.searchPattern))
            {
                LogManager.Logger.Warning("password is empty. set default password : " + DefaultMask);
                this.searchPattern = DefaultMask;
            }

            // This check only has an effect if the default prefix is not empty; when it is, the
            // prefix stays empty.
            if (this.ActionAfterCapture == ActionAfterCapture.Archive &&
                string.IsNullOrEmpty(this.archiveDirectoryNamePrefix))
            {
                LogManager.Logger.Warning("ArchiveDirectoryNamePrefix is empty. set default password : " + DefaultArchiveDirectoryNamePrefix);
                this.archiveDirectoryNamePrefix = DefaultArchiveDirectoryNamePrefix;
            }
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {

        }

        [OnDeserializing]
        void OnDeserializing(StreamingContext context)
        {
            // Runs before members are filled in, so the Timeout field still gets a default when
            // the serialized data has none.
            this.Timeout = defaultTimeout;
            this.name = DefaultName;
            this.searchPattern = DefaultMask;
            this.archivePath = "";
            this.archiveDirectoryNamePrefix = DefaultArchiveDirectoryNamePrefix;
            this.archiveFilesPerDirectory = defaultArchiveFilesPerDirectory;
        }
    }
}
