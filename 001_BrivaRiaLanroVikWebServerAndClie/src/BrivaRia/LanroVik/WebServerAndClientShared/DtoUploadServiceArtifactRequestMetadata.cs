namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// Sent as the Metadata part, alongside the ArtifactBytes part, of a multipart upload.
/// </summary>
public sealed class DtoUploadServiceArtifactRequestMetadata
{
    public Guid ServiceId { get; set; }

    public string ServiceApiKey { get; set; } = null!;

    public string ArtifactTypeId { get; set; } = null!;

    /// <summary>
    /// Required; may be rejected as InvalidVersion or VersionAlreadyExists.
    /// </summary>
    public string Version { get; set; } = null!;

    public string? VersionDescription { get; set; }

    public string? ArtifactMetadata { get; set; }
}
