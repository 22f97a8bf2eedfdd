/*
 * Decides whether a file is a Windows GUI executable by reading its PE headers. The file must be
 * an executable image rather than a library, and its optional header must name the Windows GUI
 * subsystem. Any exception from opening or parsing the file is logged and turned into false, so
 * callers only ever get a yes or no.
 */
using System.Reflection.PortableExecutable;

using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 種別がWindowsアプリケーションであることを検証するクラスです。
    /// </summary>
    public static class CheckApplicationProperty
    {
        #region フィールド

        /// <summary>
        /// 検査対象外部プロセスのSubsystem
        /// </summary>
        private const Subsystem EXPECTED_SUBSYSTEM = Subsystem.WindowsGui;

        #endregion

        #region メソッド

        /// <summary>
        /// <paramref name="appFilePath"/>で指定した実行ファイルパスが指し示すアプリケーションがWindowsアプリケーションであるか否かを検証します。
        /// </summary>
        /// <param name="appFilePath">実行ファイルパス。</param>
        /// <returns>Windowsアプリケーションである場合は<see langword="true"/>。それ以外の場合は<see langword="false"/>。</returns>
        public static bool IsWindowsApplication(string appFilePath)
        {
            try
            {
                // The stream and the PE reader are both disposed when the try block ends,
                // including on the return path.
                using var fs = File.OpenRead(appFilePath);
                using var headerReader = new PEReader(fs);
                // IsExe is false for DLL images, and a null PEHeader makes the comparison false;
                // console programs (WindowsCui) also give false.
                return headerReader?.PEHeaders is { IsExe: true } headers && headers.PEHeader?.Subsystem == EXPECTED_SUBSYSTEM;
            }
            catch (Exception ex)
            {
                // A missing file, denied access and non-PE content all end here, and the method
                // returns false rather than rethrowing.
                LogManager.Logger.Error("Windowsアプリケーションの検証に失敗しました。", ex, false);
                return false;
            }
        }

        #endregion
    }
}
