namespace BrivaRia.LanroVik.WebServerAndClientShared;

/// <summary>
/// Member order sets the numeric values; append new outcomes at the end.
/// </summary>
public enum UploadServiceArtifactOutcome
{
    Success,
    AuthenticationFailed,
    ServiceDoesNotExist,
    ArtifactTypeDoesNotExist,
    ArtifactTooLarge,
    ServerError,
    VersionAlreadyExists,
    InvalidVersion,
}
