namespace Belsarel.VI.Core.Serialization
{
    /// <summary>
    /// 文字列（ファイルパスまたは JSON）からの読み込み
    /// </summary>
    public static class SerializationExtensions
    {
        /// <summary>
        /// このパスの JSON ファイルからオブジェクトを読み込む
        /// </summary>
        public static T Deserialize<T>(this string filePath) => JsonSerializer.Deserialize<T>(filePath);

        /// <summary>
        /// この JSON 文字列からオブジェクトを作成する
        /// </summary>
        public static T FromJsonString<T>(this string json) => JsonSerializer.FromJsonString<T>(json);
    }
}
