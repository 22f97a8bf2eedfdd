/*
 * Holds, as internal compile-time constants, the Japanese error messages the Sony camera code
 * reports: capture not started or failed, folder and settings-file problems including an extension
 * other than .DAT, and connect or disconnect failures.
 */
namespace Belsarel.VI.Core.Imaging.Sony
{
    /// <summary>
    /// Sonyカメラのメッセージ文字列
    /// </summary>
    internal static class SonyStringResources
    {
        internal const string ERR_CAPTURE_UNSTARTED = "撮影が開始されていません。";
        internal const string ERR_SONY_CAPTURE_FAILED = "Sonyカメラの撮影に失敗しました。";
        internal const string ERR_FILE_NOT_FOUND = "フォルダが見つかりません：";
        internal const string ERR_EXTENTION = "設定ファイルの拡張子が .DAT ではありません：";
        internal const string ERR_FILE_EXISTS = "設定ファイルが存在しません：";
        internal const string ERR_CONNECT = "Sonyカメラへの接続に失敗しました。";
        internal const string ERR_DISCONNECT = "Sonyカメラの切断に失敗しました。";
    }
}
