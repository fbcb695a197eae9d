namespace BrivaRia.LanroVik.WebServerAndClientShared;

public enum SubscriptionTier
{
    /// <summary>
    /// Zero member, so an unset tier reads as Unknown.
    /// </summary>
    Unknown,
    Unregistered,
    Standard,
    Premium,
}
