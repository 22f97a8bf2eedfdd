/*
 * Reads a framed stream: two flag bytes, a header with a 16-bit length prefix, and a four-byte
 * mask that the header is XORed with. The unmasked header supplies the AES IV and key. The rest of
 * the source is then AES-decrypted, inflated through StreamInflater, both, or copied as is, into a
 * MemoryStream rewound to position 0.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor {
  public static MemoryStream DecryptStream(Stream source)
  {
    BinaryReader reader = new BinaryReader(source);
    Aes aes = Aes.Create();
    bool encrypted = reader.ReadBoolean();
    bool compressed = reader.ReadBoolean();
    int headerLength = reader.ReadUInt16();
    byte[] header = new byte[headerLength];
    reader.Read(header, 0, headerLength);
    byte[] mask = new byte[4];
    reader.Read(mask, 0, 4);
    for (int index = 0; index < headerLength; index++) {
      // Header byte i is XORed with mask[i % 4], so byte 5 uses mask[1].
      header[index] = (byte)(header[index] ^ mask[index % 4]);
    }
    BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
    // The leading string and flag are read only to skip past them to the IV.
    headerReader.ReadString();
    headerReader.ReadBoolean();
    int ivLength = headerReader.ReadByte();
    byte[] iv = new byte[ivLength];
    headerReader.Read(iv, 0, ivLength);
    aes.IV = iv;
    int keyLength = headerReader.ReadByte();
    byte[] key = new byte[keyLength];
    headerReader.Read(key, 0, keyLength);
    aes.Key = key;
    MemoryStream result = new MemoryStream();
    if (encrypted) {
      // The payload follows the mask in the same source, so all header reads must come first.
      using (CryptoStream cryptoStream = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read)) {
        StreamDecryptor.CopyStream(cryptoStream, result);
      }
      if (compressed) {
        // Rewound so the inflater reads the decrypted bytes from the start.
        result.Position = 0;
        MemoryStream decompressed = new MemoryStream();
        StreamInflater.Decompress(result, decompressed);
        result = decompressed;
      }
    }
    else if (compressed) {
      StreamInflater.Decompress(source, result);
    }
    else {
      StreamDecryptor.CopyStream(source, result);
    }
    result.Position = 0;
    return result;
  }
  private static void CopyStream(Stream source, Stream destination)
  {
    byte[] buffer = new byte[4096];
    for (;;) {
      int count = source.Read(buffer, 0, buffer.Length);
      // Read returns 0 at end of stream, which ends the copy.
      if ((count <= 0)) {
        break;
      }
      destination.Write(buffer, 0, count);
    }
  }
}
