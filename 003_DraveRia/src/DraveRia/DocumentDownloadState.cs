
namespace DraveRia
{
    /// <summary>
    /// Members take the implicit values 0 to 4, so the default value is kDDNotStarted.
    /// </summary>
    public enum DocumentDownloadState
    {
        kDDNotStarted,  // In progress will set to kDDInProgress
        kDDInProgress,  // The kDDComplete and kDDFailed and kDDStopped will check the progress
        kDDComplete,    // In success
        kDDFailed,      // 1. In ProxyDocFileDownload
                        // 2. In OnDemandFetchAndShare,    Time out
        kDDStopped      // Set DDPowerPoint to kDDNotStarted、the downloaded did delete.
    }
}
