/*
 * Keeps a device configuration file inside the serialized settings, as Base64 text together with
 * its file name. Whenever a path is needed, the file is written back out as a new temporary file.
 * GetDeviceConfigFilePath returns null until SetDeviceConfigFile has been called. Subclasses
 * supply the dialog filter and the default path, and can list files with GetAllFiles.
 */
namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// デバイスの設定ファイルを使う設定。ファイルの中身を設定と一緒に保存し、
    /// 使うときは一時ファイルに書き出して渡す（呼び出し側が使い終わったら消してよい）
    /// </summary>
    [DataContract]
    public abstract class FileBaseImagingDeviceConfig : ImagingDeviceConfig
    {
        /// <summary>
        /// Only the file name is kept, not its folder, so that the extension can be restored later.
        /// </summary>
        [DataMember(Name = "deviceConfigFileName")]
        private string deviceConfigFileName;

        /// <summary>
        /// Base64 lets arbitrary bytes travel inside a text format such as JSON.
        /// </summary>
        [DataMember(Name = "deviceConfigFileContent")]
        private string deviceConfigFileContent;

        /// <summary>
        /// ファイル選択ダイアログのフィルター
        /// </summary>
        public abstract string SupportedFileTypeFilter { get; }

        /// <summary>
        /// 既定の設定ファイル（または設定用アプリケーション）のパス
        /// </summary>
        public abstract string DefaultSettingConfigApplication { get; }

        /// <summary>
        /// 設定ファイルの中身を取り込む
        /// </summary>
        public void SetDeviceConfigFile(string path)
        {
            // The whole file is read into memory. A path that cannot be read throws before either
            // field is changed.
            deviceConfigFileContent = Convert.ToBase64String(File.ReadAllBytes(path));
            deviceConfigFileName = Path.GetFileName(path);
        }

        /// <summary>
        /// 取り込んだ設定ファイルを新しい一時ファイルに書き出してそのパスを返す。未設定なら null
        /// </summary>
        public string GetDeviceConfigFilePath()
        {
            if (deviceConfigFileContent == null)
            {
                return null;
            }
            // 拡張子でファイルの形式を見分けるデバイスがあるので、元の拡張子を残す
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Path.GetExtension(deviceConfigFileName));
            // Each call writes another file under a new random name, so the caller gets a separate
            // copy every time and is responsible for it.
            File.WriteAllBytes(path, Convert.FromBase64String(deviceConfigFileContent));
            return path;
        }

        /// <summary>
        /// フォルダー以下のすべてのファイル。フォルダーがなければ空
        /// </summary>
        protected static IEnumerable<string> GetAllFiles(string root)
        {
            if (!Directory.Exists(root))
            {
                return Enumerable.Empty<string>();
            }
            // Subfolders are searched, and folders that cannot be accessed are skipped instead of
            // throwing. The results are produced lazily as they are enumerated.
            return Directory.EnumerateFiles(root, "*", new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true });
        }
    }
}
