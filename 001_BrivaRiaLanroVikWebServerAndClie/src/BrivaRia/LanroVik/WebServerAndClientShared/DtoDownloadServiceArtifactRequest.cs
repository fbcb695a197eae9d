namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// Query for a consumer fetching a service's artifact; CurrentVersion and RequestedVersion may both
/// be null.
/// </summary>
public sealed class DtoDownloadServiceArtifactRequest
{
    public Guid ServiceId { get; set; }

    public Guid ConsumerId { get; set; }

    public string ConsumerApiKey { get; set; } = null!;

    public string ArtifactTypeId { get; set; } = null!;

    public string? CurrentVersion { get; set; }

    public string? RequestedVersion { get; set; }
}
