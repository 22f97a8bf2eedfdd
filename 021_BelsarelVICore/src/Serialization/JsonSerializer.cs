/*
 * Thin wrappers around DataContractJsonSerializer for files and strings. Every method builds its
 * serializer through Create, so all of them share the same settings. Writing to a file creates it
 * or overwrites it, and reading uses the declared type T with no extra known types.
 */
using System.Runtime.Serialization.Json;
using System.Text;

namespace Belsarel.VI.Core.Serialization
{
    /// <summary>
    /// [DataContract] を付けたクラスを JSON として読み書きする
    /// </summary>
    public static class JsonSerializer
    {
        /// <summary>
        /// オブジェクトを JSON ファイルに保存する
        /// </summary>
        public static void Serialize<T>(T obj, string filePath, IEnumerable<Type> knownTypes = null)
        {
            // knownTypes lists the concrete types that may appear where a base type or interface
            // is declared.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                Create<T>(knownTypes).WriteObject(stream, obj);
            }
        }

        /// <summary>
        /// オブジェクトを JSON ファイルに保存し、ディスクへの書き込みが終わるまで待つ
        /// </summary>
        public static void SerializeWithWriteThrough<T>(T obj, string filePath, IEnumerable<Type> knownTypes = null)
        {
            // WriteThrough asks the operating system to bypass its write cache. Flush(true) also
            // pushes buffered data to disk before the stream closes, so the file is complete when
            // the method returns.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
            {
                Create<T>(knownTypes).WriteObject(stream, obj);
                stream.Flush(true);
            }
        }

        /// <summary>
        /// JSON ファイルからオブジェクトを読み込む
        /// </summary>
        public static T Deserialize<T>(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (T)Create<T>(null).ReadObject(stream);
            }
        }

        /// <summary>
        /// オブジェクトを JSON 文字列に変換する（実行時の型で書くので、インターフェイス型で渡した値も複製できる）
        /// </summary>
        public static string ToJsonString<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                // Using the runtime type means that an object held as an interface is written with
                // its own members. A null object falls back to typeof(T).
                Create<T>(null, obj?.GetType()).WriteObject(stream, obj);
                // DataContractJsonSerializer writes UTF-8, which matches the decoding here and the
                // encoding FromJsonString uses to read the text back.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// JSON 文字列からオブジェクトを作成する
        /// </summary>
        public static T FromJsonString<T>(string json)
        {
            // A null json string throws here, before any deserializing starts.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)Create<T>(null).ReadObject(stream);
            }
        }

        /// <summary>
        /// When type is given it replaces T, and a null knownTypes adds no extra types.
        /// </summary>
        private static DataContractJsonSerializer Create<T>(IEnumerable<Type> knownTypes, Type type = null)
        {
            // Dictionaries keep the default key/value form, which also carries keys that are classes.
            return new DataContractJsonSerializer(type ?? typeof(T), new DataContractJsonSerializerSettings
            {
                KnownTypes = knownTypes,
            });
        }
    }
}
