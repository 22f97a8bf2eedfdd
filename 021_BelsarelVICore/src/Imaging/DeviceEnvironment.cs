/*
 * Edits this process's PATH variable, through which native libraries are found. It can either put
 * one folder in front of PATH or merge two PATH values.
 */
namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// デバイスのネイティブライブラリを読み込むためのプロセス環境（PATH）の操作
    /// </summary>
    public static class DeviceEnvironment
    {
        /// <summary>
        /// ネイティブライブラリの検索先にフォルダーを加える（PATH の先頭に足す）
        /// </summary>
        public static void AddDllSearchPath(string directory)
        {
            var path = Environment.GetEnvironmentVariable("PATH") ?? "";
            // A null or empty folder, or a folder already present as an exact entry, leaves PATH
            // unchanged, so repeated calls add no duplicates.
            if (!string.IsNullOrEmpty(directory) && !path.Split(Path.PathSeparator).Contains(directory))
            {
                Environment.SetEnvironmentVariable("PATH", directory + Path.PathSeparator + path);
            }
        }

        /// <summary>
        /// ネイティブの初期化で PATH が書き換わることがあるので、前後どちらの値の項目も残した PATH にする
        /// </summary>
        public static void MergeEnvironmentPath(string before, string after)
        {
            // Entries from after come first, followed by the extra entries from before. Empty
            // entries are dropped and duplicates keep their first position: with ';' as separator,
            // after "B;C" and before "A;B" give "B;C;A".
            var items = (after ?? "").Split(Path.PathSeparator).Concat((before ?? "").Split(Path.PathSeparator))
                .Where(a => a != "").Distinct().ToList();
            // When both values are empty, PATH is left as it is rather than cleared.
            if (items.Any())
            {
                Environment.SetEnvironmentVariable("PATH", string.Join(Path.PathSeparator, items));
            }
        }
    }
}
