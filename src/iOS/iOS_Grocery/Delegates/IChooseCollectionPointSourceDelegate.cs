/*
 * Supplies collection points to a table and, given an index, pushes the collection slots for that
 * point.
 */
using System.Collections.Generic;

using NorleVio.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
    public interface IChooseCollectionPointSourceDelegate
    {
        List<CollectionPointEntity> CollectionPointList();
        void PushCollectionSlots(int index);
    }
}
