namespace AesCryptoHelpers;

internal static class AesSettings
{
    /// <summary>Each value is the key size in bits.</summary>
    internal enum KeySize
    {
        Bits128 = 128,
        Bits192 = 192,
        Bits256 = 256
    }
}
