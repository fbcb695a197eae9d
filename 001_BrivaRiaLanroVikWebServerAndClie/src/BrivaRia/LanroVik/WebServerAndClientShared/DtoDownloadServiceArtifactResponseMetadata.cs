namespace BrivaRia.LanroVik.WebServerAndClientShared;

public sealed class DtoDownloadServiceArtifactResponseMetadata
{
    /// <summary>
    /// An unset outcome defaults to Success, the enum's zero member.
    /// </summary>
    public DownloadServiceArtifactOutcome Outcome { get; set; }

    public string? Version { get; set; }

    public string? VersionDescription { get; set; }

    public DateTimeOffset? UploadTimeUtc { get; set; }

    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Null unless the server chose to fill in the version list.
    /// </summary>
    public List<DtoArtifactVersionInfo>? Versions { get; set; }

    /// <summary>
    /// Defaults to Unknown when the server does not set it.
    /// </summary>
    public SubscriptionTier SubscriptionTier { get; set; }

    public string? ArtifactMetadata { get; set; }
}
