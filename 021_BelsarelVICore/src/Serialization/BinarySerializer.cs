/*
 * Writes an object with DataContractSerializer through a binary XML writer, creating or
 * overwriting the file. The output is binary XML rather than text, so it must be read back with a
 * binary XML reader.
 */
using System.Xml;

namespace Belsarel.VI.Core.Serialization
{
    /// <summary>
    /// [DataContract] を付けたクラスをバイナリ XML 形式で読み書きする
    /// </summary>
    public static class BinarySerializer
    {
        /// <summary>
        /// オブジェクトをバイナリ形式でファイルに保存する
        /// </summary>
        public static void Serialize<T>(T obj, string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, obj);
            }
        }
    }
}
