namespace BrivaRia.LanroVik.WebServerAndClientShared;

public sealed class DtoListServiceArtifactVersionsResponse
{
    public bool Succeeded { get; set; }

    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Starts empty rather than null, so callers can iterate without a check.
    /// </summary>
    public List<DtoArtifactVersionInfo> Versions { get; set; } = [];
}
