namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// One entry in a version listing, used by both the list and download responses.
/// </summary>
public sealed class DtoArtifactVersionInfo
{
    public string Version { get; set; } = null!;

    public string? VersionDescription { get; set; }

    public DateTimeOffset UploadTimeUtc { get; set; }
}
