namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// Member order sets the numeric values; reordering changes their meaning if sent as numbers.
/// </summary>
public enum DownloadServiceArtifactOutcome
{
    Success,
    AlreadyUpToDate,
    ArtifactDoesNotExist,
    ServiceDoesNotExist,
    NotAuthorized,
    AuthenticationFailed,
    ServerError,
    AccountNotActive,
    NoPaymentMethod,
}
