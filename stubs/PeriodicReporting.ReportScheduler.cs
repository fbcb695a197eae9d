// Stand-in for the maker's periodic reporting, which reports to the maker's service; that service
// is not here, so a report has nowhere to go and ReportNow only lets the code run.
namespace PeriodicReporting
{
    internal static class ReportScheduler
    {
        /// <summary>Would send a report at once; there is no service to send it to.</summary>
        public static void ReportNow()
        {
        }
    }
}
