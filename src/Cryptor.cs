using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Torritix.ClientSystemUpdate.Preferences
{
    /// <summary>
    /// Symmetric Rijndael encryption in CBC mode with a key derived from the pass phrase and salt.
    /// Text written by one instance can be read back only with the same pass phrase, salt, IV,
    /// iteration count, padding and hex or Base64 mode. Changing any of these constants makes
    /// values already stored unreadable.
    /// </summary>
    public class Cryptor
    {
        #region Constants

        /// <summary>
        /// Salt Value (always added to the key)
        /// </summary>
        private const string SALT_VALUE      = "SALT_PLACEHOLDER";

        /// <summary>
        /// Hash Algorithm Name (always SHA1)
        /// </summary>
        private const string HASH_ALGORITHM = "SHA1";

        /// <summary>
        /// No. of iterations (changes key structure)
        /// </summary>
        private const int    PWD_ITERATIONS  = 2;

        /// <summary>
        /// Initialization vector (it's only 16 characters!)
        /// </summary>
        private const string INIT_VECTOR     = "IV_PLACEHOLDER16";

        /// <summary>
        /// Key Size in bytes (16, 24, 32)
        /// </summary>
        private const int    KEY_SIZE        = 32;

        #endregion

        #region Private variables

        /// <summary>
        /// Private key used by Rinjdale algorithm
        /// </summary>
        private byte[] _keyBytes;

        /// <summary>
        /// Private Initialization vector used by Rinjdale algorithm
        /// </summary>
        private byte[] _initVectorBytes;

        /// <summary>
        /// Private Salt Value
        /// </summary>
        private byte[] _saltValueBytes;

        /// <summary>
        /// Pass phrase, defaulted to non-static value
        /// </summary>
        private string _passPhrase = @"PASSPHRASE_PLACEHOLDER";

        /// <summary>
        /// hex mode
        /// </summary>
        private bool _hexMode = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of Cryptor using static strings
        /// </summary>
        public Cryptor()
        {
            // The IV must stay 16 ASCII characters (16 bytes), because CreateEncryptor and
            // CreateDecryptor require it to match RijndaelManaged's default 128-bit block size.
            _initVectorBytes = Encoding.ASCII.GetBytes(INIT_VECTOR);
            _saltValueBytes = Encoding.ASCII.GetBytes(SALT_VALUE);
        }
        /// <summary>
        /// Constructor of Cryptor using an encryption key
        /// </summary>
        /// <param name="key">100+ character key for encryption</param>
        public Cryptor(string key)
            : this()
        {
            this.EncryptionKey = key;
        }
        /// <summary>
        /// Constructor of Cryptor with hex/base64 selection
        /// </summary>
        /// <param name="key"></param>
        /// <param name="hex"></param>
        public Cryptor(string key,bool hex):this(key)
        { this._hexMode = hex; }
        #endregion

        #region Public properties

        /// <summary>
        /// The encryption Key.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// SetValue: if value is null
        /// </exception>
        public String EncryptionKey
        {
            get { return _passPhrase; }
            set
            {
                // Null is rejected, but an empty pass phrase is accepted and used as given.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Null string value.");
                }
                _passPhrase = value;
                // Dropping the cached key makes the next encrypt or decrypt call derive it again
                // from the new pass phrase. Without this, the old key would stay in use.
                _keyBytes = null;
            }
        }

        /// <summary>
        /// Hex Mode of Cryptor's operation
        /// </summary>
        public bool HexStringMode
        {
            get { return _hexMode; }
            set { _hexMode = value; }
        }

        #endregion

        #region Public visible methods

        #region Byte Array Methods
        /// <summary>
        /// Decrypt byte arrays containing encrypted binary data with terminating NULLs
        /// </summary>
        /// <param name="bytes">Bytes to Decrypt</param>
        /// <returns>Decrypted Bytes</returns>
        public byte[] DecryptBytes(byte[] bytes)
        {
            if (bytes == null)
            { throw new ArgumentNullException("bytes", "Null Byte Array."); }

            // Empty input is rejected here, so RawDecrypt never sees a zero-length array.
            if (bytes.Length == 0)
            { throw new ArgumentException("Zero Length Byte Array.", "bytes"); }

            return RawDecrypt(bytes);
        }

        /// <summary>
        /// Decrypts either Hex or Base64 encoded ASCII strings.(Note: this is not suitable for binary data,
        /// such as character strings not containing a terminating NULL character)
        /// </summary>
        /// <param name="text">Text to Decrypt</param>
        /// <returns>Decrypted Text that was Encrypted</returns>
        /// <exception cref="ArgumentNullException">Thrown if the text parameter is null</exception>
        /// <exception cref="ArgumentException">Thrown if the text string is 0 length</exception>
        public String DecryptText(String text)
        {
            if (text == null)
            { throw new ArgumentNullException("text", "Null Text String."); }
            if (text.Length == 0)
            { throw new ArgumentException("Text String Empty.", "text"); }

            byte[] cipherBytes;
            // The mode must match the one used when the text was encrypted. Otherwise decoding
            // throws or the decrypted bytes are wrong.
            if (_hexMode)
            { cipherBytes = HexDecodeToBytes(text); }
            else
            { cipherBytes = Convert.FromBase64String(text); }

            byte[] clearBytes = RawDecrypt(cipherBytes);

            // UTF-8 mirrors the encoding in EncryptText, so text round-trips unchanged.
            text = System.Text.Encoding.UTF8.GetString(clearBytes);

            return text;
        }

        /// <summary>
        /// Encrypt byte arrays containing binary data or ASCII/Unicode/etc data that contains
        /// any terminating NULL characters.
        /// </summary>
        /// <param name="bytes">Bytes to Encrypt</param>
        /// <returns>Encrypted Bytes</returns>
        public byte[] EncryptBytes(byte[] bytes)
        {
            if (bytes == null)
            { throw new ArgumentNullException("bytes", "Null Byte Array."); }

            // Rejecting empty input means EncryptText("") throws ArgumentException, which callers
            // can catch to detect empty text.
            if (bytes.Length == 0)
            { throw new ArgumentException("Zero Length Byte Array.", "bytes"); }

            return RawEncrypt(bytes); 
        }

        /// <summary>
        /// Encrypts ASCII text strings.  Text is encoded as bytes via UTF-8, then 
        /// encrypted and then Hex or Base64 encoded.
        /// </summary>
        /// <param name="text">Text to Encrypt.</param>
        /// <returns>Hex or Base64-encoded encrypted message.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the text parameter is null</exception>
        /// <exception cref="ArgumentException">Thrown if the text string is 0 length</exception>
        public string EncryptText(string text)
        {
            if (text == null)
            { throw new ArgumentNullException("text", "Null Text String."); }
            if (text.Length == 0)
            { throw new ArgumentException("Text String Empty.", "text"); }

            // UTF-8 can turn one character into several bytes, so the plaintext byte count can
            // exceed the string length.
            byte[] clear = System.Text.Encoding.UTF8.GetBytes(text);

            byte[] cipher = RawEncrypt(clear);

            if (_hexMode)
            { text = HexEncode(cipher); }
            else
            { text = Convert.ToBase64String(cipher); }

            return text;
        }

        #endregion //Byte array methods
        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Derivation is deterministic. The same pass phrase, salt, hash name and iteration count
        /// always give the same key, which is why it can be cached in _keyBytes.
        /// </summary>
        private void GenerateKey()
        {
            // generates the Key value from a Salt and the Encryption
            // Key and stores the (private) results in the _keyBytes
            PasswordDeriveBytes derivedPassword = new PasswordDeriveBytes(
                _passPhrase,
                _saltValueBytes,
                HASH_ALGORITHM,
                PWD_ITERATIONS);

            // 32 bytes gives a 256-bit Rijndael key.
            _keyBytes = derivedPassword.GetBytes(KEY_SIZE);
            
        }

        private byte[] HexDecodeToBytes(string textHex)
        {
            // Each byte takes two hex digits, so odd lengths are rejected. For example, "0A1B"
            // gives 2 bytes and "0A1" fails.
            if (textHex.Length == 0 || textHex.Length % 2 != 0)
            { throw new ArgumentException("Invalid Hex String Length.", "text"); }

            if (!Regex.IsMatch(textHex, "^[0-9a-fA-F]+$"))
            { throw new ArgumentException("Invalid Hex String Content.", "text"); }

            List<byte> bytes = new List<byte>();

            for (int i = 0; i < textHex.Length; i += 2)
            {
                string temp = textHex.Substring(i, 2);

                bytes.Add(Convert.ToByte(temp, 16));
            } 
            return bytes.ToArray();
        }

        private String HexDecodeToString(string textHex)
        {
            byte[] bytes = HexDecodeToBytes(textHex);

            StringBuilder s = new StringBuilder();
            // Each byte maps directly to the char with the same code (0 to 255), not through UTF-8
            // decoding.
            foreach (byte b in bytes)
            { s.Append((char)b); }
            return s.ToString();
        }

        private String HexEncode(string text)
        {
            // convert the plain text into Unicode (UTF8) Bytes
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);

            return HexEncode(bytes);

        }

        private String HexEncode(byte[] bytes)
        {
            // now convert each byte into a hex string, and return that value
            StringBuilder cipher = new StringBuilder();

            foreach (byte b in bytes)
            {
                // X2 writes two uppercase digits per byte, so 10 becomes "0A". HexDecodeToBytes
                // accepts either case.
                cipher.AppendFormat("{0:X2}", b);
            }

            return cipher.ToString();

        }

        // decryption, returns UTF8, assumes Plaintext to be UTF8
        private byte[] RawDecrypt(byte[] cipherBytes)
        {
            // if no key has been generated yet, generate one
            if (_keyBytes == null)
            { GenerateKey(); }

            // create a generator for the Rijndael algorithm
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // set the chaining mode and padding scheme explicitely
            symmetricKey.Mode = CipherMode.CBC;
            // Padding must match RawEncrypt or the final block fails to decrypt.
            symmetricKey.Padding = PaddingMode.ISO10126;

            // create a transform object in which the original data
            // will be stored and Rijndael algorithm parameters can be passed to the underlying cryptographic provider
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(_keyBytes, _initVectorBytes);
            
            // use initialized CryptoTransform object to perform the Read
            MemoryStream memoryStream = new MemoryStream(cipherBytes);
            CryptoStream cryptoStream = new CryptoStream(memoryStream,decryptor,CryptoStreamMode.Read);

            // Plaintext is never longer than its ciphertext, because padding only adds bytes. That
            // makes the ciphertext length a large enough buffer.
            byte[] clearBytes = new byte[cipherBytes.Length];

            int byteCount = cryptoStream.Read(clearBytes, 0, clearBytes.Length);
            
            memoryStream.Close();
            cryptoStream.Close();

            // Trims the buffer to the bytes actually read. For example, 32 cipher bytes holding 16
            // plain bytes shrink to 16.
            Array.Resize(ref clearBytes, byteCount);  

            return clearBytes;
        }

        // encryption function
        private byte[] RawEncrypt(byte[] plainBytes)
        {
            // generates the Key if not done yet.
            if (_keyBytes == null)
            { GenerateKey(); }

            // create a generator for the Rijndael algorithm
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // set the chaining mode and padding scheme explicitely
            symmetricKey.Mode = CipherMode.CBC;
            // Output is always a whole number of 16-byte blocks, and at least one padding byte is
            // added. For example, 5 bytes encrypt to 16 and 16 bytes encrypt to 32.
            symmetricKey.Padding = PaddingMode.ISO10126;

            // create a transform object in which the original data will be stored and Rijndael algorithm parameters can be passed to the underlying cryptographic provider
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(_keyBytes, _initVectorBytes);

            // use initialized CryptoTransform object to perform the Write
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream,encryptor,CryptoStreamMode.Write);

            // write all the data in the buffer to the underlying stream
            cryptoStream.Write(plainBytes, 0, plainBytes.Length);

            // flush the remaining data in the buffer out to the MemoryStream, apply final padding
            cryptoStream.FlushFinalBlock();

            // and copy the encrypted data from the stream into a properly sized array, then return the array
            byte[] cipherBytes = memoryStream.ToArray();

            memoryStream.Close();   // this cannot be closed earlier, since the byte array to be returned must still be present

            cryptoStream.Close();


            return cipherBytes;
        }
        #endregion //Private Helper Methods

    }
}
