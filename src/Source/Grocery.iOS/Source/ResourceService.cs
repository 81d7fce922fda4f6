/*
 * Looks up a localised string by key in GroceryResources, using that class's current Culture.
 */
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    public class ResourceService : IResourceService
    {
        public string GetLocalisationString(string Constant)
        {
            return GroceryResources.ResourceManager.GetString(Constant, GroceryResources.Culture);
        }
    }
}
