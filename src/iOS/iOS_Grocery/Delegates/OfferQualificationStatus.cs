/*
 * States whether an offer was qualified, missed, left after all its products were removed, or is
 * unknown.
 */
namespace Grocery.iOS
{
    public enum OfferQualificationStatus
    {
        Unknown,
        AllProductsRemoved,
        OfferQualified,
        OfferMissed
    }
}
