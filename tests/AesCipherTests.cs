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
    }
}
