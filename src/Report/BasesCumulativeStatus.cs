/*
 * Declares four named states for a cumulative bases status used in reports.
 */
namespace Renvilia.Powershell.Report
{
    public enum BasesCumulativeStatus
    {
        Error,
        UpToDate,
        Outdated,
        NotAvailable
    }
}
