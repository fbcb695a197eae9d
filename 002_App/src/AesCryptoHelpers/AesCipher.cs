/*
 * Encrypts and decrypts byte ranges with AES and generates random keys and IVs, taking the key and
 * IV either as raw bytes or as Base64 strings. Each string overload decodes the Base64 and
 * forwards to the byte-array overload of the same shape. That overload checks its inputs, builds a
 * fresh Aes instance from the shared KeySize property and the chosen padding and mode, and streams
 * the data through a CryptoStream. Each direction has two forms: one returns a new array, the
 * other writes into a caller's buffer at a given index and returns the byte count. Decrypt needs
 * the same key, IV, padding and mode that Encrypt used.
 */
using System;
using System.Buffers;
using System.IO;
using System.Security.Cryptography;

namespace AesCryptoHelpers;

internal static class AesCipher
{
    /// <summary>
    /// Shared by every Encrypt and Decrypt call, which set it on their Aes instance before
    /// assigning the key.
    /// </summary>
    public static int KeySize { get; set; } = 128;

    public static void GenerateKey(AesSettings.KeySize _KeySize, out byte[] _OutPutKey, out byte[] _OutPutVector)
    {
        using var Aes = System.Security.Cryptography.Aes.Create();
        // Aes.KeySize counts bits, so the enum's numeric value is taken as a bit count; setting it
        // before Key is read makes the generated key that length.
        Aes.KeySize = (int)_KeySize;
        
        _OutPutKey = Aes.Key; // Generates a random key of the chosen size
        // The IV is always one AES block, 16 bytes, whatever the key size.
        _OutPutVector = Aes.IV; // Generates a random IV
    }
    
    public static void GenerateKey(AesSettings.KeySize _KeySize, out string _OutPutKey, out string _OutPutVector)
    {
        GenerateKey(_KeySize, out byte[] KeyBytes, out byte[] VectorBytes);

        // Base64 strings from here can be passed straight to the string overloads of Encrypt and
        // Decrypt.
        _OutPutKey = Convert.ToBase64String(KeyBytes);
        _OutPutVector = Convert.ToBase64String(VectorBytes);
    }

    public static byte[] Encrypt(string _PrivateKeyData, string _VectorData, byte[] _TextData, int offset = -1, int count = -1, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
    {
        // Convert.FromBase64String throws FormatException on text that is not valid Base64, before
        // any other check runs.
        return Encrypt(Convert.FromBase64String(_PrivateKeyData), Convert.FromBase64String(_VectorData), _TextData, offset, count, padding, mode);
    }
    
    public static byte[] Encrypt(byte[] key, byte[] iv, byte[] plainText, int offset = -1,int count = -1, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
    {
        // AES has a 16-byte block, so CBC needs exactly a 16-byte IV; any other length is rejected
        // here.
        if (iv.Length != 16)
        {
            throw new Exception($"Vector is {iv.Length} size from the expected size of 16");
        }
        
        if (plainText == null || plainText.Length <= 0)
        {
            throw new ArgumentNullException("plainText");
        }
        if (key == null || key.Length <= 0)
        {
            throw new ArgumentNullException("Key");
        }
        if (iv == null || iv.Length <= 0)
        {
            throw new ArgumentNullException("iv");
        }
        
        // Offset and count must be given together: both -1 means the whole array, and mixing -1
        // with a non-negative value throws.
        if (offset == -1 && count >= 0 || offset >= 0 && count == -1 )
        {
            throw new ArgumentException("Offset and count had to be -1 or both > 0");
        }
        // Example: a 40-byte plainText with both values -1 becomes offset 0, count 40.
        if (offset == -1)
        {
            offset = 0;
            count = plainText.Length;
        }
        
        using var Aes = System.Security.Cryptography.Aes.Create();
        using var Stream = new MemoryStream();
        Aes.KeySize = KeySize;
        Aes.Key = key;
        Aes.IV = iv;
        Aes.Padding = padding;
        Aes.Mode = mode;
        
        // encrypt text
        using var encryptor = Aes.CreateEncryptor(Aes.Key, Aes.IV);
        // Disposing the CryptoStream writes the final padded block, so the stream must be closed
        // before the result is read.
        using (var crStream = new CryptoStream(Stream, encryptor, CryptoStreamMode.Write)) {
            crStream.Write(plainText, offset, count);
        }
        // ToArray still works after the CryptoStream has closed the MemoryStream. With PKCS7, 40
        // plaintext bytes give 48 bytes, and 32 give 48 because a full padding block is added.
        return Stream.ToArray();
    }
        
    public static int Encrypt(string _PrivateKeyData, string _VectorData, byte[] _Data, int _DataOffset, int _DataLength, byte[] _OutputData,int _OutputLength, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
    {
        return Encrypt(Convert.FromBase64String(_PrivateKeyData), Convert.FromBase64String(_VectorData), _Data, _DataOffset, _DataLength, _OutputData, _OutputLength, padding, mode);
    }
    public static int Encrypt(byte[] key, byte[] iv, byte[] plainText, int offset, int count, byte[] resultBuffer, int length, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
    {
        if (iv.Length != 16)
        {
            throw new Exception($"Vector is {iv.Length} size from the expected size of 16");
        }
        
        if (plainText == null || plainText.Length <= 0)
        {
            throw new ArgumentNullException("plainText");
        }
        if (key == null || key.Length <= 0)
        {
            throw new ArgumentNullException("Key");
        }
        if (iv == null || iv.Length <= 0)
        {
            throw new ArgumentNullException("iv");
        }
        
        if (offset == -1 && count >= 0 || offset >= 0 && count == -1 )
        {
            throw new ArgumentException("Offset and count had to be -1 or both > 0");
        }
        
        if (offset == -1)
        {
            offset = 0;
            count = plainText.Length;
        }
        
        using var Aes = System.Security.Cryptography.Aes.Create();

        // The stream wraps resultBuffer from index length up to its end and cannot grow, so
        // ciphertext is written from index length on; a result larger than the free space makes
        // the write throw.
        using var Stream = new MemoryStream(resultBuffer, length, resultBuffer.Length - length);
        Aes.KeySize = KeySize;
        Aes.Key = key;
        Aes.IV = iv;
        Aes.Padding = padding;
        Aes.Mode = mode;
        
        // encrypt text
        using var encryptor = Aes.CreateEncryptor(Aes.Key, Aes.IV);
        // leaveOpen is true so Stream.Position can still be read after disposal flushes the final
        // block.
        using (var crStream = new CryptoStream(Stream, encryptor, CryptoStreamMode.Write, true))
        {
            crStream.Write(plainText, offset, count);
        }
        // Position counts only the bytes written from index length, so this is the ciphertext
        // length, not an end index.
        return (int)Stream.Position;
    }

     public static byte[] Decrypt(string _PrivateKeyData, string _VectorData, byte[] _TextCipherData, int offset = -1, int count = -1, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
    {
        return Decrypt(Convert.FromBase64String(_PrivateKeyData), Convert.FromBase64String(_VectorData), _TextCipherData, offset, count, padding, mode);
    }
     
    public static byte[] Decrypt(byte[] key, byte[] iv, byte[] cipherText, int offset = -1, int count = -1, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
    {
        if (iv.Length != 16)
        {
            throw new Exception($"Vector is {iv.Length} size from the expected size of 16");
        }
        
        if (cipherText == null || cipherText.Length == 0)
        {
            throw new ArgumentNullException("cipherText");
        }
        if (key == null || key.Length == 0)
        {
            throw new ArgumentNullException("Key");
        }
        if (iv == null || iv.Length == 0)
        {
            throw new ArgumentNullException("iv");
        }
     
        if (offset == -1 && count >= 0 || offset >= 0 && count == -1 )
        {
            throw new ArgumentException("Offset and count had to be -1 or both > 0");
        }
        
        if (offset == -1)
        {
            offset = 0;
            count = cipherText.Length;
        }
        
        using var Aes = System.Security.Cryptography.Aes.Create();
        Aes.KeySize = KeySize;
        Aes.Key = key;
        Aes.IV = iv;
        Aes.Padding = padding;
        Aes.Mode = mode;
        
        // decrypt text
        using var decryptor = Aes.CreateDecryptor(Aes.Key, Aes.IV);
        // Only the selected range of cipherText is wrapped, so decryption begins at offset and
        // reads exactly count bytes.
        using (var MemoryBuffer = new MemoryStream(cipherText, offset, count)) {
            using var StreamBuffer = new CryptoStream(MemoryBuffer, decryptor, CryptoStreamMode.Read);
            // The rented array is at least min(count, 16 KB) long and may be longer; the loop
            // reads up to its full length. For count 100 it holds at least 100 bytes.
            var readBuffer = ArrayPool<byte>.Shared.Rent( Math.Min(count, 16 * 1024) );
            using var ResultBuffer = new MemoryStream();
            int bytesRead;
            // Read returns 0 only after the last block has been decrypted and its padding checked
            // and stripped.
            while ((bytesRead = StreamBuffer.Read(readBuffer, 0, readBuffer.Length)) > 0)
            {
                ResultBuffer.Write(readBuffer, 0, bytesRead);
            }
            // The pooled array goes back to the shared pool before the result is copied out.
            ArrayPool<byte>.Shared.Return(readBuffer);
            return ResultBuffer.ToArray();
        }
    }
        
        /// <summary>
        /// Unlike the array-returning overloads, offset and count have no defaults here and must be
        /// given.
        /// </summary>
        public static int Decrypt(string _PrivateKeyData, string _VectorData, byte[] _Data, int _DataOffset, int _DataLength, byte[] _Output,int _OutputIndex, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
        {
            return Decrypt(Convert.FromBase64String(_PrivateKeyData), Convert.FromBase64String(_VectorData), _Data, _DataOffset, _DataLength, _Output, _OutputIndex, padding, mode);
        }
        public static int Decrypt(byte[] key, byte[] iv, byte[] cipherText, int offset, int count, byte[] resultBuffer, int outIndex, PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.CBC)
        {
            if (iv.Length != 16)
            {
                throw new Exception($"Vector is {iv.Length} size from the expected size of 16");
            }
            
            if (cipherText == null || cipherText.Length <= 0)
            {
                throw new ArgumentNullException("cipherText");
            }
            if (key == null || key.Length <= 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (iv == null || iv.Length <= 0)
            {
                throw new ArgumentNullException("iv");
            }
            
            
            if (offset == -1 && count >= 0 || offset >= 0 && count == -1 )
            {
                throw new ArgumentException("Offset and count had to be -1 or both > 0");
            }

            if (offset == -1)
            {
                offset = 0;
                count = cipherText.Length;
            }
            
            // The plaintext is at least 16 bytes shorter than the ciphertext only when padding
            // adds a block, so this just requires count - 16 free bytes. Example: count 48 and a
            // 40-byte buffer allow outIndex up to 8.
            if (resultBuffer.Length - outIndex < count - 16)
            {
                throw new ArgumentException("Output size will be greater than space on buffer . Provide a bigger buffer");
            }
            
            using var Aes = System.Security.Cryptography.Aes.Create();
            Aes.KeySize = KeySize;
            Aes.Key = key;
            Aes.IV = iv;
            Aes.Padding = padding;
            Aes.Mode = mode;
            
            // decrypt text
            using var decryptor = Aes.CreateDecryptor(Aes.Key, Aes.IV);
            // The CryptoStream reads only the count bytes starting at offset.
            using var MemoryBuffer = new MemoryStream(cipherText, offset, count);
            using (var StreamBuffer = new CryptoStream(MemoryBuffer, decryptor, CryptoStreamMode.Read))
            {
                int totalBytesDecrypted = 0;
                while (true)
                {
                    // Decrypted bytes go straight into resultBuffer after those already written,
                    // each read limited to the space still free.
                    int bytesDecrypted = StreamBuffer.Read( resultBuffer, outIndex + totalBytesDecrypted, resultBuffer.Length - outIndex - totalBytesDecrypted );
                    // The CryptoStream returns 0 after the final block has been decrypted and its
                    // padding removed, or when the buffer is full; a byte still to come then means
                    // the plaintext does not fit.
                    if (bytesDecrypted == 0)
                    {
                        if (outIndex + totalBytesDecrypted == resultBuffer.Length && StreamBuffer.ReadByte() != -1)
                        {
                            throw new ArgumentException("Output size will be greater than space on buffer . Provide a bigger buffer");
                        }
                        break; // Found all the data to decrypt
                    }
                    totalBytesDecrypted += bytesDecrypted;
                }
                // The returned count starts at outIndex, so the plaintext fills resultBuffer from
                // outIndex to outIndex plus this value.
                return totalBytesDecrypted;
            }
        }
}
