/*
 * Exposes the favourites and usuals providers together with the current state of each.
 */
using Grocery.Common;

using Galtatia.Common.Providers;

namespace Grocery.iOS
{
    public interface IFavouritesUsualsStatusChangeDelegate
    {
        ProviderState FavouritesProviderState();
        ProviderState UsualsProviderState();
        FavouritesProvider FavouritesDataProvider();
        UsualsProvider UsualsDataProvider();
    }
}
