/*
 * Supplies catch-weight options to a table and receives the chosen weight as a double.
 */
using System.Collections.Generic;

using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface ICatchWeightTableViewDelegate
    {
        List<CatchWeight> GetCatchWeightList();

        void DidSelectCatchWeight(double catchWeight);
    }
}
