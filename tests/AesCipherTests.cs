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
}
