using System.Collections.Generic;

namespace Grocery.Common
{
	//Callback when the buy list's details or its banner image have been read
	public delegate void BuyListHandler();

	//A seasonal buy list: a product provider whose products are those of the category chosen (all when none)
	public interface IBuyListController : IProductProvider
	{
		event BuyListHandler BuyListDetailsUpdated;
		event BuyListHandler BuyListImageUpdated;

		//Read the buy list (again)
		void Update();

		//Read the buy list again when what was read is too old
		void CheckBuyListDataExpired(bool updateIfExpired);

		//The names of the buy list's categories
		IEnumerable<string> Categories();

		//Show the products of one category (all for an empty name); false when the buy list has no such category
		bool UpdateCategory(string categoryName);

		//The file of the buy list's banner image, when it has one
		bool IsBuyListImageAvailable(out string imagePath);
	}
}
