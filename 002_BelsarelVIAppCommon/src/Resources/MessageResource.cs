/*
 * Holds fixed message fragments that can be combined into exception texts.
 */
namespace Belsarel.VI.App.Common.Resources
{
    /// <summary>
    /// 例外メッセージの文言です（元はリソースファイル）。
    /// </summary>
    public static class MessageResource
    {
        public static string CannotProcess => "Cannot process";

        public static string BecauseNull => "because the value is null";
    }
}
