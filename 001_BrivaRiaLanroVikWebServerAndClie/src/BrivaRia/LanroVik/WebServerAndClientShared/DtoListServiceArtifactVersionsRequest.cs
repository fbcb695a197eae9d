namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// Lists an artifact type's versions, authenticated with the service's key.
/// </summary>
public sealed class DtoListServiceArtifactVersionsRequest
{
    public Guid ServiceId { get; set; }

    public string ServiceApiKey { get; set; } = null!;

    public string ArtifactTypeId { get; set; } = null!;
}
