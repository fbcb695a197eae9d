using AesCryptoHelpers;

namespace BackEnd.Tests;

public class AesCipherTests
{
    [Fact]
    public void GeneratedKeyEncryptsAndDecryptsBack()
    {
        AesCipher.GenerateKey(AesSettings.KeySize.Bits256, out string key, out string iv);
        byte[] plain = System.Text.Encoding.UTF8.GetBytes("attack at dawn");
        byte[] cipher = AesCipher.Encrypt(key, iv, plain);
        Assert.NotEqual(plain, cipher);
        Assert.Equal(plain, AesCipher.Decrypt(key, iv, cipher));
        // The buffer overloads write into the caller's array and return the byte count.
        byte[] buffer = new byte[64];
        Assert.Equal(16, AesCipher.Encrypt(key, iv, plain, 0, plain.Length, buffer, 0));
        byte[] output = new byte[32];
        int written = AesCipher.Decrypt(key, iv, buffer, 0, 16, output, 0);
        Assert.Equal(plain, output.Take(written));
    }

    [Fact]
    public void IvOfAnotherLengthIsRefused()
    {
        AesCipher.GenerateKey(AesSettings.KeySize.Bits128, out byte[] key, out byte[] iv);
        Assert.Equal(16, key.Length);
        var error = Assert.Throws<Exception>(() => AesCipher.Encrypt(key, new byte[8], new byte[] { 1 }));
        Assert.Contains("8", error.Message);
        Assert.Throws<Exception>(() => AesCipher.Decrypt(key, new byte[32], new byte[16]));
    }

    [Fact]
    public void DecryptIntoABufferTooSmallForThePlaintextIsRefused()
    {
        AesCipher.GenerateKey(AesSettings.KeySize.Bits128, out byte[] key, out byte[] iv);
        byte[] plain = System.Text.Encoding.UTF8.GetBytes("twenty bytes of text");
        byte[] cipher = AesCipher.Encrypt(key, iv, plain);
        Assert.Equal(32, cipher.Length);
        // Room for 16 bytes is the ciphertext less one block, but padding took only 12 bytes.
        Assert.Throws<ArgumentException>(() => AesCipher.Decrypt(key, iv, cipher, 0, 32, new byte[16], 0));
        // -1 and -1 stand for the whole array, whose length the room is checked against.
        Assert.Throws<ArgumentException>(() => AesCipher.Decrypt(key, iv, cipher, -1, -1, new byte[8], 0));
        // Room for exactly the plaintext takes all of it.
        byte[] output = new byte[20];
        Assert.Equal(20, AesCipher.Decrypt(key, iv, cipher, -1, -1, output, 0));
        Assert.Equal(plain, output);
    }
}
