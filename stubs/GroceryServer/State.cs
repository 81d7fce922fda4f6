// Part of the working replacement of the grocery back end: the state held in memory and the seed it starts from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using NorleVio.Grocery;
using NorleVio.Grocery.Entity;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	#region Catalogue

	/// <summary>
	/// A product of the catalogue: the app's product entity, the shelf it stands on and the stock.
	/// </summary>
	public class CatalogueItem
	{
		public String ShelfId { get; set; }
		public int Stock { get; set; }
		public ProductEntity Product { get; set; }
	}

	/// <summary>
	/// A promotion. BuyQuantity above 0 makes it a multi-buy ("Any 3 for £2.00": 3 for ForPrice); otherwise the
	/// product's price is already the offer price ("Half Price").
	/// </summary>
	public class Offer
	{
		public String OfferID { get; set; }
		public String OfferPromotion { get; set; }
		public String OfferValidity { get; set; }
		public int BuyQuantity { get; set; }
		public float ForPrice { get; set; }
	}

	/// <summary>
	/// An entry of the offers menu: the products on the offers it names ("Half Price": the products on O3).
	/// </summary>
	public class OffersMenuItem
	{
		public String Id { get; set; }
		public String Name { get; set; }
		public List<String> OfferIDs { get; set; } = new List<String>();
	}

	/// <summary>
	/// A buy list: products grouped in named categories.
	/// </summary>
	public class BuyList
	{
		public String BuyListId { get; set; }
		public String Name { get; set; }
		public String Description { get; set; }
		public String ImagePath { get; set; }
		public List<ProductGroup> Categories { get; set; } = new List<ProductGroup>();
	}

	/// <summary>
	/// Named products: a category of a buy list.
	/// </summary>
	public class ProductGroup
	{
		public String Name { get; set; }
		public List<String> ProductIds { get; set; } = new List<String>();
	}

	/// <summary>
	/// A node of the range tree: super department, department, aisle, shelf.
	/// </summary>
	public class RangeNode
	{
		public String Id { get; set; }
		public String Name { get; set; }
		public List<RangeNode> Ranges { get; set; }
	}

	#endregion

	#region Fulfilment

	/// <summary>
	/// A kind of slot: slots of Length hours from FirstHour, the last ending by LastHour.
	/// </summary>
	public class SlotKind
	{
		public String SlotTypeId { get; set; }
		public String SlotTypeDescription { get; set; }
		public int FirstHour { get; set; }
		public int LastHour { get; set; }
		public int Length { get; set; }
	}

	/// <summary>
	/// The delivery charge of slots starting at FromHour or later (up to the next band).
	/// </summary>
	public class ChargeBand
	{
		public int FromHour { get; set; }
		public decimal Charge { get; set; }
	}

	/// <summary>
	/// A store delivering to the postcode areas (outward codes) it lists.
	/// </summary>
	public class Store
	{
		public String BranchNumber { get; set; }
		public String Name { get; set; }
		public List<String> PostcodeAreas { get; set; }
	}

	/// <summary>
	/// A place to collect orders from, serving the postcode areas it lists, Miles away from each of them.
	/// </summary>
	public class CollectionPoint
	{
		public String VirtualStoreID { get; set; }
		public String Name { get; set; }
		public String Postcode { get; set; }
		public String Address { get; set; }
		public List<String> PostcodeAreas { get; set; }
		public Dictionary<String, float> Miles { get; set; } = new Dictionary<String, float>();
	}

	/// <summary>
	/// A postcode, its town and its houses (Text shown, Value sent back).
	/// </summary>
	public class PostcodeAddresses
	{
		public String Postcode { get; set; }
		public String TownCity { get; set; }
		public List<TextValueEntity> Houses { get; set; }
	}

	#endregion

	#region Customers

	public class Customer
	{
		public String CustomerId { get; set; }
		public String Email { get; set; }
		public String Password { get; set; }
		public String Title { get; set; }
		public String FirstName { get; set; }
		public String LastName { get; set; }
		public String Postcode { get; set; }
		public String Clubcard { get; set; }
		public int ClubcardPoints { get; set; }
		public String DayTimeNumber { get; set; }
		public String EveningNumber { get; set; }
		public String MobileNumber { get; set; }
		public List<Address> Addresses { get; set; } = new List<Address>();
		public String DefaultAddressID { get; set; }
		public List<String> Favourites { get; set; } = new List<String>();
		public List<ShoppingList> ShoppingLists { get; set; } = new List<ShoppingList>();
		public List<Order> Orders { get; set; } = new List<Order>();
		public Basket Basket { get; set; } = new Basket();
		public Reservation Reservation { get; set; }
		public Amendment Amendment { get; set; }

		[JsonIgnore]
		public Address DefaultAddress
		{
			get { return Addresses.FirstOrDefault(a => a.AddressID == DefaultAddressID); }
		}
	}

	public class Address
	{
		public String AddressID { get; set; }
		public String Nickname { get; set; }
		public String Postcode { get; set; }
		public String HouseName { get; set; }
		public String PropertyType { get; set; }
	}

	/// <summary>
	/// A shopping list of the customer: the products on it.
	/// </summary>
	public class ShoppingList
	{
		public String ShoppingListId { get; set; }
		public String Name { get; set; }
		public List<String> ProductIds { get; set; } = new List<String>();
	}

	/// <summary>
	/// An order. The seed gives its slot as days from today (SlotDay) and hour; SlotStart/SlotEnd and the SlotId it
	/// takes are set at load. VirtualStoreID is the collection point of a collection order.
	/// </summary>
	public class Order
	{
		public const String Pending = "Pending";
		public const String Cancelled = "Cancelled";

		public String OrderNumber { get; set; }
		public String OrderReference { get; set; }
		public String Status { get; set; }
		public int SlotDay { get; set; }
		public int SlotHour { get; set; }
		public int SlotLength { get; set; }
		public SlotType SlotType { get; set; }
		public decimal DeliveryCharge { get; set; }
		public String AddressID { get; set; }
		public String VirtualStoreID { get; set; }
		public List<BasketLine> Lines { get; set; } = new List<BasketLine>();

		[JsonIgnore]
		public String SlotId { get; set; }
		[JsonIgnore]
		public DateTime SlotStart { get; set; }
		[JsonIgnore]
		public DateTime SlotEnd { get; set; }
	}

	public class BasketLine
	{
		public String ProductId { get; set; }
		public int Quantity { get; set; }
		public float CatchWeight { get; set; }
		public String SubstitutionOption { get; set; } = String.Empty;
		public String SubstitutionNote { get; set; } = String.Empty;
		public String NoteForPersonalShopper { get; set; } = String.Empty;

		public BasketLine Copy()
		{
			return (BasketLine)MemberwiseClone();
		}
	}

	public class Basket
	{
		public List<BasketLine> Lines { get; set; } = new List<BasketLine>();

		public BasketLine LineFor(String productId)
		{
			return Lines.FirstOrDefault(l => l.ProductId == productId);
		}
	}

	/// <summary>
	/// A slot held for a customer until Expiry.
	/// </summary>
	public class Reservation
	{
		public String SlotId { get; set; }
		public SlotType SlotType { get; set; }
		public String SlotTypeId { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public DateTime Expiry { get; set; }
		public decimal Charge { get; set; }
		public String Nickname { get; set; }
		public String Postcode { get; set; }
		public String VirtualStoreID { get; set; }
	}

	/// <summary>
	/// An order being amended: its basket is the customer's until checkout or cancel.
	/// </summary>
	public class Amendment
	{
		public String OrderNumber { get; set; }
		public Basket PreviousBasket { get; set; }
		public DateTime OriginalStart { get; set; }
		public DateTime OriginalEnd { get; set; }
		public DateTime CheckoutBy { get; set; }
	}

	/// <summary>
	/// One caller (one cookie): signed in as Customer, or anonymous with its own basket.
	/// </summary>
	public class Session
	{
		public String Id { get; set; }
		public Customer Customer { get; set; }
		public Basket AnonymousBasket { get; set; } = new Basket();

		public bool SignedIn
		{
			get { return Customer != null; }
		}

		public Basket Basket
		{
			get { return Customer != null ? Customer.Basket : AnonymousBasket; }
		}
	}

	#endregion

	/// <summary>
	/// Everything the back end knows, read from the seed file and then changed by the commands.
	/// </summary>
	public class State
	{
		#region Seed

		public String CategoriesVersion { get; set; }
		public List<TextValueEntity> Titles { get; set; }
		public List<TextValueEntity> PropertyTypes { get; set; }
		public List<RangeNode> Ranges { get; set; }
		public List<Offer> Offers { get; set; }
		public List<OffersMenuItem> OffersMenu { get; set; }
		public List<CatalogueItem> Products { get; set; }
		public List<SlotKind> SlotTypes { get; set; }
		public int SlotWeeks { get; set; }
		public int DeliveryCapacity { get; set; }
		public int CollectionCapacity { get; set; }
		public List<ChargeBand> DeliveryCharges { get; set; }
		public decimal WeekendExtraCharge { get; set; }
		public decimal CollectionCharge { get; set; }
		public int ReservationHours { get; set; }
		public float MinimumBasketValue { get; set; }
		public float BasketSurcharge { get; set; }
		public List<Store> Stores { get; set; }
		public List<CollectionPoint> CollectionPoints { get; set; }
		public List<PostcodeAddresses> Postcodes { get; set; }
		public List<BuyList> BuyLists { get; set; }
		public List<Customer> Customers { get; set; }

		#endregion

		#region Fields

		readonly Dictionary<String, Session> sessions = new Dictionary<String, Session>();
		int lastId = 1000;

		#endregion

		#region Load

		public static State Load(String seedFile)
		{
			State state = JsonConvert.DeserializeObject<State>(File.ReadAllText(seedFile));
			state.Prepare();
			return state;
		}

		/// <summary>
		/// Gives the products their offer texts and the seeded orders their slot times from today and the slot they take.
		/// </summary>
		void Prepare()
		{
			foreach (CatalogueItem item in Products)
			{
				Offer offer = OfferWithId(item.Product.OfferID);
				if (offer != null)
				{
					item.Product.OfferPromotion = offer.OfferPromotion;
					item.Product.OfferValidity = offer.OfferValidity;
				}
				else
				{
					// the app measures the offer text of every product: one with no offer has empty texts
					item.Product.OfferPromotion = String.Empty;
					item.Product.OfferValidity = String.Empty;
				}
			}
			foreach (Customer customer in Customers)
			{
				foreach (Order order in customer.Orders)
				{
					order.SlotStart = Today.AddDays(order.SlotDay).AddHours(order.SlotHour);
					order.SlotEnd = order.SlotStart.AddHours(order.SlotLength);
					order.SlotId = SeededSlotId(customer, order);
				}
			}
		}

		String SeededSlotId(Customer customer, Order order)
		{
			SlotKind kind = SlotTypes.FirstOrDefault(k => k.Length == order.SlotLength) ?? SlotTypes.First();
			if (order.SlotType == SlotType.Collection)
			{
				return SlotRules.SlotId(true, kind.SlotTypeId, order.VirtualStoreID, order.SlotStart);
			}
			Address address = customer.Addresses.FirstOrDefault(a => a.AddressID == order.AddressID) ?? customer.DefaultAddress;
			Store store = address == null ? null : StoreFor(address.Postcode);
			return SlotRules.SlotId(false, kind.SlotTypeId, store == null ? null : store.BranchNumber, order.SlotStart);
		}

		#endregion

		#region Clock

		public DateTime Now
		{
			get { return DateTime.Now; }
		}

		public DateTime Today
		{
			get { return DateTime.Today; }
		}

		#endregion

		#region Look-ups

		public CatalogueItem ProductWithId(String productId)
		{
			return Products.FirstOrDefault(p => p.Product.ProductId == productId);
		}

		public Offer OfferWithId(String offerId)
		{
			return String.IsNullOrEmpty(offerId) ? null : Offers.FirstOrDefault(o => o.OfferID == offerId);
		}

		public Customer CustomerWithEmail(String email)
		{
			return Customers.FirstOrDefault(c => String.Equals(c.Email, (email ?? String.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public PostcodeAddresses PostcodeNamed(String postcode)
		{
			return Postcodes.FirstOrDefault(p => NormalisePostcode(p.Postcode) == NormalisePostcode(postcode));
		}

		public Store StoreFor(String postcode)
		{
			return Stores.FirstOrDefault(s => s.PostcodeAreas.Contains(PostcodeArea(postcode)));
		}

		public List<CollectionPoint> CollectionPointsFor(String postcode)
		{
			return CollectionPoints.Where(c => c.PostcodeAreas.Contains(PostcodeArea(postcode))).ToList();
		}

		public CollectionPoint CollectionPointWithId(String virtualStoreId)
		{
			return CollectionPoints.FirstOrDefault(c => c.VirtualStoreID == virtualStoreId);
		}

		public Order OrderWithNumber(Customer customer, String orderNumber)
		{
			return customer.Orders.FirstOrDefault(o => o.OrderNumber == orderNumber);
		}

		/// <summary>
		/// The node of the range tree with the id (super department, department, aisle or shelf), or null.
		/// </summary>
		public RangeNode RangeWithId(String id)
		{
			return AllRanges(Ranges).FirstOrDefault(r => r.Id == id);
		}

		/// <summary>
		/// The products standing on the node's shelves, in catalogue order.
		/// </summary>
		public List<CatalogueItem> ProductsUnder(RangeNode node)
		{
			HashSet<String> ids = new HashSet<String>(AllRanges(new List<RangeNode> { node }).Select(r => r.Id));
			return Products.Where(p => ids.Contains(p.ShelfId)).ToList();
		}

		/// <summary>
		/// The department (second level of the tree) the shelf stands in, or null.
		/// </summary>
		public RangeNode DepartmentOf(String shelfId)
		{
			return Ranges.SelectMany(s => s.Ranges ?? new List<RangeNode>()).FirstOrDefault(d => AllRanges(new List<RangeNode> { d }).Any(r => r.Id == shelfId));
		}

		static IEnumerable<RangeNode> AllRanges(List<RangeNode> nodes)
		{
			foreach (RangeNode node in nodes ?? new List<RangeNode>())
			{
				yield return node;
				foreach (RangeNode child in AllRanges(node.Ranges))
				{
					yield return child;
				}
			}
		}

		public SlotKind SlotKindWithId(String slotTypeId)
		{
			return SlotTypes.FirstOrDefault(t => t.SlotTypeId == slotTypeId);
		}

		public static String NormalisePostcode(String postcode)
		{
			return (postcode ?? String.Empty).Replace(" ", String.Empty).ToUpperInvariant();
		}

		/// <summary>
		/// The outward code: the postcode less its last three characters (SW1A 1AA -> SW1A).
		/// </summary>
		public static String PostcodeArea(String postcode)
		{
			String normalised = NormalisePostcode(postcode);
			return normalised.Length > 3 ? normalised.Substring(0, normalised.Length - 3) : normalised;
		}

		#endregion

		#region Sessions and ids

		public Session SessionWithId(String sessionId)
		{
			Session session;
			if (sessionId != null && sessions.TryGetValue(sessionId, out session))
			{
				return session;
			}
			return null;
		}

		public Session NewSession()
		{
			Session session = new Session { Id = Guid.NewGuid().ToString("N") };
			sessions.Add(session.Id, session);
			return session;
		}

		public String NextId(String prefix)
		{
			lastId++;
			return String.Format("{0}{1}", prefix, lastId);
		}

		#endregion
	}
}
