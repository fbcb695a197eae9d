namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// Client and server must use exactly these part names, or the parts won't match.
/// </summary>
public static class MultipartPartNames
{
    public const string Metadata = "Metadata";
    public const string ArtifactBytes = "ArtifactBytes";
}
