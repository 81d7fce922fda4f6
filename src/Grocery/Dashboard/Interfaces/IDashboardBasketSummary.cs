/*
 * Read-only basket summary for the dashboard: formatted total and savings, item count, points and
 * emptiness.
 */
namespace Grocery.Dashboard
{
    public interface IDashboardBasketSummary
    {
        string TotalAsString { get; }

        string SavingsAsString { get; }

        int ItemCount { get; }

        int ClubcardPoints { get; }

        bool IsEmpty { get; }
    }
}
