namespace BrivaRia.LanroVik.WebServerAndClientShared;

public sealed class DtoUploadServiceArtifactResponse
{
    /// <summary>
    /// An unset outcome defaults to Success, the enum's zero member.
    /// </summary>
    public UploadServiceArtifactOutcome Outcome { get; set; }

    public string? Version { get; set; }

    public DateTimeOffset? UploadTimeUtc { get; set; }

    public string? ErrorMessage { get; set; }

    public SubscriptionTier SubscriptionTier { get; set; }
}
