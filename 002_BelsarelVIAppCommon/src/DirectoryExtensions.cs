/*
 * Computes a directory's size by adding the byte lengths of its own files and then recursing into
 * each subdirectory.
 */
namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// <see cref="DirectoryInfo"/>のための拡張メソッドを提供します。
    /// </summary>
    public static class DirectoryExtensions
    {
        /// <summary>
        /// ディレクトリ以下の全てのファイルのサイズからディレクトリのサイズを取得します。
        /// </summary>
        /// <param name="dirInfo">ディレクトリ情報。</param>
        /// <returns>ディレクトリの総サイズ（バイト単位）。</returns>
        public static long GetDirectorySize(this DirectoryInfo dirInfo)
        {
            if (dirInfo == null)
            {
                throw new ArgumentNullException(nameof(dirInfo));
            }

            // ディレクトリのサイズを初期化
            long size = 0;

            // ディレクトリ直下のファイルのサイズを取得
            foreach (FileInfo file in dirInfo.GetFiles())
            {
                // For an empty directory the loops add nothing and the result is 0.
                size += file.Length;
            }

            // ディレクトリ直下のサブディレクトリのサイズを再帰的に取得
            foreach (DirectoryInfo subDir in dirInfo.GetDirectories())
            {
                // Recursion goes as deep as the nesting. An exception from GetFiles or
                // GetDirectories, such as denied access, aborts the whole sum.
                size += GetDirectorySize(subDir);
            }

            // ディレクトリの総サイズを返す
            return size;
        }
    }
}
