/*
 * Encrypts and decrypts byte buffers and files with Rijndael and converts keys between bytes and a
 * dashed text form. A key string is built from bytes (GenerateKey, ConvertStringToFixedLengthKey):
 * the bytes become hex digits, each digit is swapped through a substitution table held in a
 * TwoWayDictionary, and the text is split into dashed blocks. ConvertStringToBytes reverses this
 * for the Crypto(string) constructor. The file methods read a whole file, pass its bytes through
 * GetMemoryStream and write the result.
 */
namespace Elbenor {
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Security.Cryptography;
  using System.Text;

  public class Crypto {
    // this a 128 bit key chosen for the keysize.
    const int _keySize = 128;
    /// <summary>
    /// Set once by Initialize and shared by every call; each call makes its own encryptor or
    /// decryptor from it.
    /// </summary>
    RijndaelManaged _algorithm;

    // the Rijndael algorithm requires an Initialization Vector (IV) per crypto request - these are some random bytes.
    readonly byte[] _iv = {23, 34, 56, 155, 251, 23, 45, 56, 67, 78, 89, 76, 54, 78, 89, 9};

    public Crypto(byte[] key) {
      Initialize(key);
    }

    public Crypto(string key) {
      Initialize(StringUtils.ConvertStringToBytes(key));
    }

    /// <summary>
    /// KeySize is set before Key, but assigning Key resizes the algorithm to the key's own length,
    /// so the key must be a length Rijndael accepts or the assignment throws.
    /// </summary>
    void Initialize(byte[] key) {
      _algorithm = new RijndaelManaged {KeySize = _keySize, Key = key, IV = _iv, Padding = PaddingMode.PKCS7};
    }
    /// <summary>
    /// Makes a random 128-bit key and returns it in the dashed text form, which the Crypto(string)
    /// constructor accepts back.
    /// </summary>
    public static string GenerateKey() {
      RijndaelManaged tmp = new RijndaelManaged {KeySize = _keySize, Padding = PaddingMode.PKCS7};

      tmp.GenerateKey();
      return StringUtils.ConvertBytesToString(tmp.Key);
    }
    public void FromFileToFile(string fileNameIn, string fileNameOut, CryptoAction action) {
      BinaryReader fis = new BinaryReader(File.OpenRead(fileNameIn));
      byte[] buff = fis.ReadBytes((int)fis.BaseStream.Length);

      fis.Close();
      SaveToFile(buff, fileNameOut, action);
    }
    public byte[] GetMemoryStream(string fileName, CryptoAction action) {
      BinaryReader fis = new BinaryReader(File.OpenRead(fileName));
      byte[] buff = fis.ReadBytes((int)fis.BaseStream.Length);

      fis.Close();
      return GetMemoryStream(buff, action);
    }

    /// <summary>
    /// Any action other than Encrypt decrypts. With PKCS7 the ciphertext is rounded up to the next
    /// whole 16-byte block, so 20 bytes of input give 32 and 16 bytes also give 32.
    /// </summary>
    public byte[] GetMemoryStream(byte[] buff, CryptoAction action) {
      byte[] result;
      ICryptoTransform transform;

      if (action == CryptoAction.Encrypt)
        transform = _algorithm.CreateEncryptor();
      else
        transform = _algorithm.CreateDecryptor();
      using(MemoryStream outMs = new MemoryStream()) {
        using(CryptoStream outCs = new CryptoStream(outMs, transform, CryptoStreamMode.Write)) {
          BinaryWriter writer = new BinaryWriter(outCs);

          writer.Write(buff, 0, buff.Length);
        }
        // This read comes after the CryptoStream is disposed, because disposing writes the final
        // padded block; reading inside the inner block would lose it. A wrong key or bad padding
        // on decrypt throws there.
        result = outMs.ToArray();
      }
      return result;
    }

    /// <summary>
    /// File.WriteAllBytes replaces any existing file.
    /// </summary>
    public void SaveToFile(byte[] buff, string fileName, CryptoAction action) {
      byte[] resultBuff = GetMemoryStream(buff, action);

      File.WriteAllBytes(fileName, resultBuff);
    }
  }

  public class StringUtils {
    /// <summary>
    /// Filled on first access to charsMap, with one entry for each hex digit 0-9 and A-F; 16
    /// entries in all.
    /// </summary>
    static TwoWayDictionary<string, string> _charsMap;

    static TwoWayDictionary<string, string> charsMap {
      get {
        if (_charsMap == null) {
          _charsMap = new TwoWayDictionary<string, string>();
          _charsMap.Add("0", "K");
          _charsMap.Add("1", "B");
          _charsMap.Add("2", "L");
          _charsMap.Add("3", "P");
          _charsMap.Add("4", "E");
          _charsMap.Add("5", "T");
          _charsMap.Add("6", "G");
          _charsMap.Add("7", "H");
          _charsMap.Add("8", "J");
          _charsMap.Add("9", "X");
          _charsMap.Add("A", "1");
          _charsMap.Add("B", "4");
          _charsMap.Add("C", "7");
          _charsMap.Add("D", "Y");
          _charsMap.Add("E", "U");
          _charsMap.Add("F", "R");
        }
        return _charsMap;
      }
    }

    /// <summary>
    /// The limit uses the growing string. For a 32-character string and blockSize 5, dashes go
    /// after positions 5, 11, 17, 23 and 29, giving five blocks of 5 and a final block of 7.
    /// </summary>
    public static string GetDashedVersion(string source, int blockSize) {
      string val = source;

      for (int i = blockSize; i < val.Length - blockSize; i += blockSize + 1) {
        val = val.Insert(i, "-");
      }
      return val;
    }
    public static string GetUndashedVersion(string source) {
      return source.Replace("-", "");
    }
    public static string ConvertBytesToString(byte[] key) {
      StringBuilder theKey = new StringBuilder();
      for (int i = 0; i < key.Length; ++i) {
        theKey.Append(key[i].ToString("X2"));
      }
      StringBuilder theResult = new StringBuilder();

      for (int i = 0; i < theKey.Length; ++i) {
        // Each hex digit is replaced by its mapped character, so 16 bytes give 32 characters
        // before dashing.
        theResult.Append(charsMap.GetValue(theKey[i].ToString()));
      }

      return GetDashedVersion(theResult.ToString(), 5);
    }
    public static byte[] ConvertStringToBytes(string key) {
      string theKey = GetUndashedVersion(key);

      if (theKey.Length % 2 != 0)
        throw new ArgumentException("Invalid Key length");

      byte[] result = new byte[theKey.Length / 2];
      StringBuilder convert = new StringBuilder();

      for (int i = 0; i < theKey.Length; ++i) {
        // A character not in the map yields null, and appending null adds nothing, so the hex
        // string comes out shorter and the pair split below can fail.
        convert.Append(charsMap.GetKey(theKey[i].ToString()));
      }

      string convertedKey = convert.ToString();
      for (int i = 0, j = 0; i < convertedKey.Length; i += 2, j++) {
        string item = convertedKey.Substring(i, 2);

        result[j] = Byte.Parse(item, System.Globalization.NumberStyles.HexNumber);
      }
      return result;
    }

    static byte ToByte(int val) {
      return (byte)(val % 256);
    }
    /// <summary>
    /// Derives 16 bytes from any string and returns them as a key string. The sums add characters
    /// at even and odd starts in steps of 2, 3 and 4; for "ab" they are 98, 97, 98, 97, 98, 97, so
    /// offset = |1 + 1 + 1| + 16 = 19.
    /// </summary>
    public static string ConvertStringToFixedLengthKey(string source) {
      byte[] array = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

      byte[] allBytes = new byte[array.Length];
      int initialValue = 0;

      // The i <= Length bound with the inner check only keeps the index in range.
      for (int i = 1; i <= source.Length; i += 2) {
        if (i < source.Length)
          initialValue += (int)source[i];
      }

      int initialValue1 = 0;
      for (int i = 0; i <= source.Length; i += 2) {
        if (i < source.Length)
          initialValue1 += (int)source[i];
      }

      int initialValue2 = 0;
      for (int i = 1; i <= source.Length; i += 3) {
        if (i < source.Length)
          initialValue2 += (int)source[i];
      }

      int initialValue3 = 0;
      for (int i = 0; i <= source.Length; i += 3) {
        if (i < source.Length)
          initialValue3 += (int)source[i];
      }

      int initialValue4 = 0;
      for (int i = 1; i <= source.Length; i += 4) {
        if (i < source.Length)
          initialValue4 += (int)source[i];
      }

      int initialValue5 = 0;
      for (int i = 0; i <= source.Length; i += 4) {
        if (i < source.Length)
          initialValue5 += (int)source[i];
      }
      int offset = Math.Abs(initialValue - initialValue1 + (initialValue2 - initialValue3) + (initialValue4 - initialValue5)) + charsMap.Length;
      for (int i = 0; i < array.Length; i++) {
        allBytes[i] = (byte)(array[i] ^ ToByte(offset));
      }

      allBytes[0] = (byte)(allBytes[0] ^ ToByte(source.Length));
      for (int i = 0; i < source.Length - 1; i++) {
        // XOR of a byte with a char widens to int, and the cast keeps only its low 8 bits.
        allBytes[0] = (byte)(allBytes[0] ^ source[i + 1]);
      }

      // Each byte is XORed with the already-changed byte before it, so a change in byte 0 carries
      // through all 16.
      for (int i = 1; i < array.Length; i++) {
        allBytes[i] = (byte)(allBytes[i] ^ allBytes[i - 1]);
      }
      return ConvertBytesToString(allBytes);
    }

    /// <summary>
    /// Strips dashes from both strings and joins them with an underscore.
    /// </summary>
    public static string GetUndashedVersion(string s1, string s2) {
      StringBuilder result = new StringBuilder();

      result.Append(GetUndashedVersion(s1));
      result.Append("_");
      result.Append(GetUndashedVersion(s2));
      return result.ToString();
    }
  }

  /// <summary>
  /// Holds pairs in a list searched front to back. Duplicates are allowed and the first match wins.
  /// GetValue and GetKey return null when nothing matches.
  /// </summary>
  class TwoWayDictionary<TKey, TValue> {
    readonly List<DicItem<TKey, TValue>> items = new List<DicItem<TKey, TValue>>();

    public DicItem<TKey, TValue> this[int i] { get { return items[i]; } }

    public int Length {
      get { return items.Count; }
    }

    public void Add(TKey key, TValue value) {
      items.Add(new DicItem<TKey, TValue>(key, value));
    }

    public object GetValue(TKey key) {
      foreach (DicItem<TKey, TValue> item in items) {
        if (item.Key.Equals(key)) {
          return item.Value;
        }
      }
      return null;
    }

    public object GetKey(TValue value) {
      foreach (DicItem<TKey, TValue> item in items) {
        if (item.Value.Equals(value)) {
          return item.Key;
        }
      }
      return null;
    }
  }

  class DicItem<TKey, TValue> {
    public DicItem(TKey key, TValue value) {
      Key = key;
      Value = value;
    }
    public TKey Key { get; set; }

    public TValue Value { get; set; }
  }

  public enum CryptoAction {
    Encrypt,
    Decrypt
  }
}
