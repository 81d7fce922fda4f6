/*
 * Exposes the app's localized strings as static read-only properties, each passing its own name as
 * the key to one shared ResourceManager together with the culture held in Culture. The manager is
 * built on the first read of ResourceManager and then reused by every property, so all lookups
 * share its caching of loaded resource sets. Culture is a single static value: setting it changes
 * what every later property read returns, and leaving it null lets ResourceManager use the reading
 * thread's current UI culture. No property keeps its string, so a culture change applies on the
 * next read without rebuilding anything.
 */
using System.Globalization;
using System.Resources;

namespace Grocery.Resources
{
	/// <summary>
	/// The grocery app's strings: titles, buttons, labels and alert messages.
	/// Reads the strings of GroceryResources.resx (and its culture files) for the culture set in Culture.
	/// </summary>
	public class GroceryResources
	{
		#region Private fields

		/// <summary>
		/// Starts null and is filled only by the ResourceManager getter on first use; nothing else
		/// assigns it, so every string property ends up sharing the one instance created there.
		/// </summary>
		private static ResourceManager resourceMan;
		/// <summary>
		/// Passed unchanged to every GetString call. While it stays null, which it does until
		/// Culture is set, ResourceManager resolves each key against CultureInfo.CurrentUICulture
		/// of the calling thread instead of a fixed culture.
		/// </summary>
		private static CultureInfo resourceCulture;

		#endregion

		#region Constructors

		/// <summary>
		/// Internal and empty because every member is static; code outside this assembly cannot
		/// create an instance, and none is needed to read a string, since all reads go through the
		/// static properties.
		/// </summary>
		internal GroceryResources()
		{
		}

		#endregion

		#region Resource manager and culture

		/// <summary>
		/// Public so callers can look up a key that has no matching property, for example
		/// ResourceManager.GetString(key, Culture), and get the same manager, culture handling and
		/// fallback that the named properties use.
		/// </summary>
		public static ResourceManager ResourceManager
		{
			get
			{
				// Lazy creation: the first read of any string property reaches this check through
				// the getter, builds the manager, and every later read finds the field set and
				// goes straight to the return.
				if (resourceMan == null)
				{
					// The base name must equal the namespace plus resource name as embedded in
					// this assembly. The constructor loads nothing, so a wrong base name does not
					// fail here; it surfaces as MissingManifestResourceException on the first
					// GetString call that finds no usable resource set.
					resourceMan = new ResourceManager("Grocery.Resources.GroceryResources", typeof(GroceryResources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Setting this is process-wide because the backing field is static: one assignment changes
		/// the language of every property read from then on, on all threads, not just the thread
		/// that set it.
		/// </summary>
		public static CultureInfo Culture
		{
			get { return resourceCulture; }
			// Any CultureInfo, including null, is stored as given. For a specific culture, lookup
			// falls back from specific to neutral to the default resources: with fr-CA it tries
			// fr-CA, then fr, then the strings of GroceryResources.resx itself, taking the first
			// that holds the key.
			set { resourceCulture = value; }
		}

		#endregion

		#region Strings

		/// <summary>
		/// Every property follows this pattern: the key passed to GetString is the property's own
		/// name, spelled and cased exactly. Lookup is case-sensitive by default, so ADD would not
		/// match a resx entry named Add. A key found in no culture yields null rather than an
		/// exception, so callers must allow for a null string.
		/// </summary>
		public static string ADD
		{
			get { return ResourceManager.GetString("ADD", resourceCulture); }
		}

		public static string Add_Clubcard_Buttontitle
		{
			get { return ResourceManager.GetString("Add_Clubcard_Buttontitle", resourceCulture); }
		}

		/// <summary>
		/// ADD_NEW_ADDRESS and the Add_New_Address_ entries below are separate keys; the shared
		/// stem means nothing to ResourceManager, which matches whole names only, so removing one
		/// entry never affects the others.
		/// </summary>
		public static string ADD_NEW_ADDRESS
		{
			get { return ResourceManager.GetString("ADD_NEW_ADDRESS", resourceCulture); }
		}

		public static string Add_New_Address_AddressDetailsHeader
		{
			get { return ResourceManager.GetString("Add_New_Address_AddressDetailsHeader", resourceCulture); }
		}

		public static string Add_New_Address_Choose_Address
		{
			get { return ResourceManager.GetString("Add_New_Address_Choose_Address", resourceCulture); }
		}

		public static string Add_New_Address_Choose_Property
		{
			get { return ResourceManager.GetString("Add_New_Address_Choose_Property", resourceCulture); }
		}

		public static string Add_New_Address_ContactDetailsHeader
		{
			get { return ResourceManager.GetString("Add_New_Address_ContactDetailsHeader", resourceCulture); }
		}

		public static string Add_New_Address_Done
		{
			get { return ResourceManager.GetString("Add_New_Address_Done", resourceCulture); }
		}

		public static string Add_New_Address_Instruction
		{
			get { return ResourceManager.GetString("Add_New_Address_Instruction", resourceCulture); }
		}

		public static string Add_New_Address_Nickname
		{
			get { return ResourceManager.GetString("Add_New_Address_Nickname", resourceCulture); }
		}

		public static string Add_New_Address_Please_select_address
		{
			get { return ResourceManager.GetString("Add_New_Address_Please_select_address", resourceCulture); }
		}

		public static string Add_New_Address_Please_select_property_type
		{
			get { return ResourceManager.GetString("Add_New_Address_Please_select_property_type", resourceCulture); }
		}

		/// <summary>
		/// The last word of this key is just part of the name; it has no effect on which namespace,
		/// base name or resource set the manager reads, all of which are fixed by the constructor
		/// call above.
		/// </summary>
		public static string Add_New_Address_SearchTextField_namespace
		{
			get { return ResourceManager.GetString("Add_New_Address_SearchTextField_namespace", resourceCulture); }
		}

		public static string Add_New_Address_title
		{
			get { return ResourceManager.GetString("Add_New_Address_title", resourceCulture); }
		}

		public static string ADDCLUBCARD
		{
			get { return ResourceManager.GetString("ADDCLUBCARD", resourceCulture); }
		}

		public static string AlreadyACustomerMessage
		{
			get { return ResourceManager.GetString("AlreadyACustomerMessage", resourceCulture); }
		}

		/// <summary>
		/// Renaming a property is safe only if the string literal stays the same: the literal, not
		/// the identifier, must match the resx entry character for character. Changing the literal
		/// or the resx name without the other makes this property return null on every read.
		/// </summary>
		public static string Amend_Done_Sucessfully
		{
			get { return ResourceManager.GetString("Amend_Done_Sucessfully", resourceCulture); }
		}

		public static string AmendCouponsLabel
		{
			get { return ResourceManager.GetString("AmendCouponsLabel", resourceCulture); }
		}

		public static string Apply_Button
		{
			get { return ResourceManager.GetString("Apply_Button", resourceCulture); }
		}

		/// <summary>
		/// The double underscore belongs to the key; a resx entry with a single underscore at that
		/// point would be a different name and would not be found by this property.
		/// </summary>
		public static string AVOCADO__AMEND_CANCEL_CHANGES
		{
			get { return ResourceManager.GetString("AVOCADO__AMEND_CANCEL_CHANGES", resourceCulture); }
		}

		public static string AVOCADO__AMEND_MAKING_CHANGES
		{
			get { return ResourceManager.GetString("AVOCADO__AMEND_MAKING_CHANGES", resourceCulture); }
		}

		public static string AVOCADO__AMEND_SAVE_CHANGES
		{
			get { return ResourceManager.GetString("AVOCADO__AMEND_SAVE_CHANGES", resourceCulture); }
		}

		public static string Avocado_A_t0_Z
		{
			get { return ResourceManager.GetString("Avocado_A_t0_Z", resourceCulture); }
		}

		/// <summary>
		/// These keys resolve through the same manager and culture as the visible labels; there is
		/// no separate culture or resource set for them, so they switch language together with
		/// everything else when Culture changes.
		/// </summary>
		public static string AVOCADO_ACCESSIBILITY_ADD_ITEM
		{
			get { return ResourceManager.GetString("AVOCADO_ACCESSIBILITY_ADD_ITEM", resourceCulture); }
		}

		public static string AVOCADO_ACCESSIBILITY_BASKET_OPTIONS
		{
			get { return ResourceManager.GetString("AVOCADO_ACCESSIBILITY_BASKET_OPTIONS", resourceCulture); }
		}

		public static string AVOCADO_ACCESSIBILITY_CLOSE_BASKET
		{
			get { return ResourceManager.GetString("AVOCADO_ACCESSIBILITY_CLOSE_BASKET", resourceCulture); }
		}

		public static string AVOCADO_ACCESSIBILITY_OPEN_BASKET
		{
			get { return ResourceManager.GetString("AVOCADO_ACCESSIBILITY_OPEN_BASKET", resourceCulture); }
		}

		public static string AVOCADO_ACCESSIBILITY_REMOVE_ITEM
		{
			get { return ResourceManager.GetString("AVOCADO_ACCESSIBILITY_REMOVE_ITEM", resourceCulture); }
		}

		public static string AVOCADO_ACCESSIBILITY_SEARCH_FIELD
		{
			get { return ResourceManager.GetString("AVOCADO_ACCESSIBILITY_SEARCH_FIELD", resourceCulture); }
		}

		public static string Avocado_Afternoon_Header
		{
			get { return ResourceManager.GetString("Avocado_Afternoon_Header", resourceCulture); }
		}

		public static string Avocado_Available_After_Your_FirstOrder
		{
			get { return ResourceManager.GetString("Avocado_Available_After_Your_FirstOrder", resourceCulture); }
		}

		public static string Avocado_Available_After_Your_SecondOrder
		{
			get { return ResourceManager.GetString("Avocado_Available_After_Your_SecondOrder", resourceCulture); }
		}

		/// <summary>
		/// Each read performs a fresh GetString call. ResourceManager keeps a loaded resource set
		/// per culture, so only the first read for a given culture loads resource data; later reads
		/// for that culture are dictionary lookups.
		/// </summary>
		public static string Avocado_Basket_Title
		{
			get { return ResourceManager.GetString("Avocado_Basket_Title", resourceCulture); }
		}

		/// <summary>
		/// Text that callers join with other text is still returned whole: no property here
		/// formats, trims or concatenates, so any placeholders stored in the resx value reach the
		/// caller unchanged and must be filled there.
		/// </summary>
		public static string AVOCADO_BETWEEN_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_BETWEEN_LABEL", resourceCulture); }
		}

		public static string Avocado_Book_Slot_Amend_Title
		{
			get { return ResourceManager.GetString("Avocado_Book_Slot_Amend_Title", resourceCulture); }
		}

		public static string Avocado_Book_Slot_Title
		{
			get { return ResourceManager.GetString("Avocado_Book_Slot_Title", resourceCulture); }
		}

		public static string AVOCADO_BUYLIST_DEFAULT_TITLE
		{
			get { return ResourceManager.GetString("AVOCADO_BUYLIST_DEFAULT_TITLE", resourceCulture); }
		}

		public static string AVOCADO_CANCEL_AMEND_ORDER_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CANCEL_AMEND_ORDER_MESSAGE", resourceCulture); }
		}

		public static string Avocado_Change_Button_Title
		{
			get { return ResourceManager.GetString("Avocado_Change_Button_Title", resourceCulture); }
		}

		/// <summary>
		/// Collection and delivery variants are separate keys. Choosing between them is left to the
		/// caller, since no property contains logic beyond the single lookup of its own key.
		/// </summary>
		public static string Avocado_Change_Slot_Collection_Warning_Message
		{
			get { return ResourceManager.GetString("Avocado_Change_Slot_Collection_Warning_Message", resourceCulture); }
		}

		public static string Avocado_Change_Slot_Delivery_Warning_Message
		{
			get { return ResourceManager.GetString("Avocado_Change_Slot_Delivery_Warning_Message", resourceCulture); }
		}

		public static string Avocado_Change_Slot_Type_Warning_Title
		{
			get { return ResourceManager.GetString("Avocado_Change_Slot_Type_Warning_Title", resourceCulture); }
		}

		public static string AVOCADO_CHECKOUT_CANCEL_CONFIRMATION
		{
			get { return ResourceManager.GetString("AVOCADO_CHECKOUT_CANCEL_CONFIRMATION", resourceCulture); }
		}

		/// <summary>
		/// If Culture names a culture whose resources lack this key but the neutral resx has it,
		/// the neutral text is returned instead of null; null appears only when no culture in the
		/// fallback chain holds the key.
		/// </summary>
		public static string AVOCADO_CHECKOUT_DONE_OR_SLOT_EXIRED
		{
			get { return ResourceManager.GetString("AVOCADO_CHECKOUT_DONE_OR_SLOT_EXIRED", resourceCulture); }
		}

		public static string AVOCADO_CHECKOUT_ERROR
		{
			get { return ResourceManager.GetString("AVOCADO_CHECKOUT_ERROR", resourceCulture); }
		}

		public static string AVOCADO_CHECKOUT_WITHIN_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_CHECKOUT_WITHIN_LABEL", resourceCulture); }
		}

		public static string Avocado_Choose_Address_Button_Title
		{
			get { return ResourceManager.GetString("Avocado_Choose_Address_Button_Title", resourceCulture); }
		}

		public static string AVOCADO_CHOOSE_DIFFERENT_ITEMS
		{
			get { return ResourceManager.GetString("AVOCADO_CHOOSE_DIFFERENT_ITEMS", resourceCulture); }
		}

		public static string Avocado_Click_and_Collect
		{
			get { return ResourceManager.GetString("Avocado_Click_and_Collect", resourceCulture); }
		}

		public static string Avocado_Click_and_Collect_Title
		{
			get { return ResourceManager.GetString("Avocado_Click_and_Collect_Title", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_CHANGE_BUTTON_TITLE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_CHANGE_BUTTON_TITLE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_CHANGE_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_CHANGE_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE_NO
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE_NO", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_CHANGE_TEMPORARY_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_CHANGE_TEMPORARY_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_ERROR_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_ERROR_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_MOBILE_SITE_LAUNCH_TITLE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_MOBILE_SITE_LAUNCH_TITLE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_POINTS_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_POINTS_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_POINTS_TEXT
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_POINTS_TEXT", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_REMOVE_CARD_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_REMOVE_CARD_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_CLUBCARD_VALUE_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CLUBCARD_VALUE_MESSAGE", resourceCulture); }
		}

		/// <summary>
		/// Properties run in rough alphabetical order without regard to case, so Avocado_ and
		/// AVOCADO_ entries interleave. The order has no effect on lookup; it only makes a key
		/// easier to find when adding or checking one.
		/// </summary>
		public static string Avocado_Collection_Points_Header
		{
			get { return ResourceManager.GetString("Avocado_Collection_Points_Header", resourceCulture); }
		}

		public static string AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE", resourceCulture); }
		}

		public static string Avocado_Default
		{
			get { return ResourceManager.GetString("Avocado_Default", resourceCulture); }
		}

		public static string Avocado_Empty
		{
			get { return ResourceManager.GetString("Avocado_Empty", resourceCulture); }
		}

		public static string Avocado_Empty_basket
		{
			get { return ResourceManager.GetString("Avocado_Empty_basket", resourceCulture); }
		}

		public static string Avocado_EmptyBasket_Message
		{
			get { return ResourceManager.GetString("Avocado_EmptyBasket_Message", resourceCulture); }
		}

		public static string Avocado_Favourites_Caption
		{
			get { return ResourceManager.GetString("Avocado_Favourites_Caption", resourceCulture); }
		}

		public static string AVOCADO_FAVOURITES_FAIL_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_FAVOURITES_FAIL_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_FAVOURITES_SUB_HEADER
		{
			get { return ResourceManager.GetString("AVOCADO_FAVOURITES_SUB_HEADER", resourceCulture); }
		}

		public static string Avocado_Favourites_Title_Caption
		{
			get { return ResourceManager.GetString("Avocado_Favourites_Title_Caption", resourceCulture); }
		}

		public static string Avocado_Filter_by_Section_Header
		{
			get { return ResourceManager.GetString("Avocado_Filter_by_Section_Header", resourceCulture); }
		}

		public static string Avocado_Filter_by_Title
		{
			get { return ResourceManager.GetString("Avocado_Filter_by_Title", resourceCulture); }
		}

		public static string AVOCADO_HEADER_BASKET_GUIDEPRICE_TITLE
		{
			get { return ResourceManager.GetString("AVOCADO_HEADER_BASKET_GUIDEPRICE_TITLE", resourceCulture); }
		}

		public static string AVOCADO_HEADER_BASKET_ITEMS_TITLE
		{
			get { return ResourceManager.GetString("AVOCADO_HEADER_BASKET_ITEMS_TITLE", resourceCulture); }
		}

		public static string AVOCADO_HEADER_SEARCH_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_HEADER_SEARCH_LABEL", resourceCulture); }
		}

		/// <summary>
		/// If a resx entry under one of these keys held a non-string value, GetString would throw
		/// InvalidOperationException instead of returning it, so each key here must map to string
		/// data in every culture that defines it.
		/// </summary>
		public static string Avocado_High_to_Low
		{
			get { return ResourceManager.GetString("Avocado_High_to_Low", resourceCulture); }
		}

		public static string Avocado_Home_delivery
		{
			get { return ResourceManager.GetString("Avocado_Home_delivery", resourceCulture); }
		}

		public static string AVOCADO_IPAD_COLLECTION_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_IPAD_COLLECTION_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_IPAD_DELIVERY_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_IPAD_DELIVERY_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_IPAD_RESERVED_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_IPAD_RESERVED_LABEL", resourceCulture); }
		}

		public static string Avocado_iPad_SubstituteAll_ButtonTitle
		{
			get { return ResourceManager.GetString("Avocado_iPad_SubstituteAll_ButtonTitle", resourceCulture); }
		}

		public static string Avocado_iPad_SubstituteNone_ButtonTitle
		{
			get { return ResourceManager.GetString("Avocado_iPad_SubstituteNone_ButtonTitle", resourceCulture); }
		}

		public static string AVOCADO_JUST_CHECKING_MISSED_PROMOTIONS
		{
			get { return ResourceManager.GetString("AVOCADO_JUST_CHECKING_MISSED_PROMOTIONS", resourceCulture); }
		}

		public static string AVOCADO_JUST_CHECKING_UNAVAILABLE
		{
			get { return ResourceManager.GetString("AVOCADO_JUST_CHECKING_UNAVAILABLE", resourceCulture); }
		}

		public static string AVOCADO_JUST_LET_YOU_KNOW
		{
			get { return ResourceManager.GetString("AVOCADO_JUST_LET_YOU_KNOW", resourceCulture); }
		}

		public static string Avocado_JustChecking
		{
			get { return ResourceManager.GetString("Avocado_JustChecking", resourceCulture); }
		}

		public static string Avocado_Low_to_High
		{
			get { return ResourceManager.GetString("Avocado_Low_to_High", resourceCulture); }
		}

		public static string Avocado_Morning_Header
		{
			get { return ResourceManager.GetString("Avocado_Morning_Header", resourceCulture); }
		}

		public static string Avocado_My_Recent_Orders_Title
		{
			get { return ResourceManager.GetString("Avocado_My_Recent_Orders_Title", resourceCulture); }
		}

		public static string Avocado_My_usuals_Title
		{
			get { return ResourceManager.GetString("Avocado_My_usuals_Title", resourceCulture); }
		}

		public static string Avocado_MyFavourites_Title
		{
			get { return ResourceManager.GetString("Avocado_MyFavourites_Title", resourceCulture); }
		}

		/// <summary>
		/// An entry stored with an empty value comes back as an empty string, which differs from
		/// the null returned when the key is absent; callers testing with String.IsNullOrEmpty
		/// treat both the same way.
		/// </summary>
		public static string Avocado_MyOrders_Empty_Message
		{
			get { return ResourceManager.GetString("Avocado_MyOrders_Empty_Message", resourceCulture); }
		}

		public static string Avocado_MyOrders_Shop_Button_Title
		{
			get { return ResourceManager.GetString("Avocado_MyOrders_Shop_Button_Title", resourceCulture); }
		}

		public static string Avocado_MyUsuals_Caption
		{
			get { return ResourceManager.GetString("Avocado_MyUsuals_Caption", resourceCulture); }
		}

		public static string Avocado_New_products
		{
			get { return ResourceManager.GetString("Avocado_New_products", resourceCulture); }
		}

		/// <summary>
		/// Extra words in a property name are always repeated in its key. A new string therefore
		/// needs both a resx entry and a property whose literal matches that entry exactly, or the
		/// property compiles but reads null.
		/// </summary>
		public static string Avocado_Offer_PLP_Header_In_Basket_Flow
		{
			get { return ResourceManager.GetString("Avocado_Offer_PLP_Header_In_Basket_Flow", resourceCulture); }
		}

		public static string AVOCADO_ORDER_GUIDE_PRICE_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_ORDER_GUIDE_PRICE_LABEL", resourceCulture); }
		}

		public static string Avocado_Orderdetails_Title
		{
			get { return ResourceManager.GetString("Avocado_Orderdetails_Title", resourceCulture); }
		}

		public static string AVOCADO_ORDERS_FAIL_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_ORDERS_FAIL_MESSAGE", resourceCulture); }
		}

		public static string Avocado_Points_Error_Message
		{
			get { return ResourceManager.GetString("Avocado_Points_Error_Message", resourceCulture); }
		}

		public static string Avocado_Points_Error_Title
		{
			get { return ResourceManager.GetString("Avocado_Points_Error_Title", resourceCulture); }
		}

		public static string Avocado_ProductDetails_Title
		{
			get { return ResourceManager.GetString("Avocado_ProductDetails_Title", resourceCulture); }
		}

		public static string Avocado_ProductInfo_Title
		{
			get { return ResourceManager.GetString("Avocado_ProductInfo_Title", resourceCulture); }
		}

		public static string Avocado_Reserving_Slot_Title
		{
			get { return ResourceManager.GetString("Avocado_Reserving_Slot_Title", resourceCulture); }
		}

		public static string AVOCADO_REST_OF_SHELF_HEADER
		{
			get { return ResourceManager.GetString("AVOCADO_REST_OF_SHELF_HEADER", resourceCulture); }
		}

		public static string AVOCADO_SAVE_AMEND_ORDER_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_SAVE_AMEND_ORDER_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_SAVE_NEW_VALUE_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_SAVE_NEW_VALUE_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_SCAN_RESULT_TITLE
		{
			get { return ResourceManager.GetString("AVOCADO_SCAN_RESULT_TITLE", resourceCulture); }
		}

		public static string AVOCADO_SEARCH_BARCODE_HEADER
		{
			get { return ResourceManager.GetString("AVOCADO_SEARCH_BARCODE_HEADER", resourceCulture); }
		}

		public static string AVOCADO_SEARCH_CLEAR_ALL_HISTORY_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_SEARCH_CLEAR_ALL_HISTORY_MESSAGE", resourceCulture); }
		}

		public static string AVOCADO_SEARCH_HISTORY_HEADER
		{
			get { return ResourceManager.GetString("AVOCADO_SEARCH_HISTORY_HEADER", resourceCulture); }
		}

		public static string AVOCADO_SEARCH_RESULTS_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_SEARCH_RESULTS_LABEL", resourceCulture); }
		}

		/// <summary>
		/// No property takes arguments, so a label naming an amount carries no number; any value
		/// shown next to it is supplied and formatted by the caller.
		/// </summary>
		public static string AVOCADO_SERVICE_CHARGE_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_SERVICE_CHARGE_LABEL", resourceCulture); }
		}

		public static string Avocado_Shop_all_categories
		{
			get { return ResourceManager.GetString("Avocado_Shop_all_categories", resourceCulture); }
		}

		public static string Avocado_Shop_all_categories_Header
		{
			get { return ResourceManager.GetString("Avocado_Shop_all_categories_Header", resourceCulture); }
		}

		public static string Avocado_Shop_Error_Message
		{
			get { return ResourceManager.GetString("Avocado_Shop_Error_Message", resourceCulture); }
		}

		public static string Avocado_Slot_Reserved
		{
			get { return ResourceManager.GetString("Avocado_Slot_Reserved", resourceCulture); }
		}

		public static string Avocado_Slot_Reserved_Message2
		{
			get { return ResourceManager.GetString("Avocado_Slot_Reserved_Message2", resourceCulture); }
		}

		public static string Avocado_Slot_Reserved_Message_Section1
		{
			get { return ResourceManager.GetString("Avocado_Slot_Reserved_Message_Section1", resourceCulture); }
		}

		public static string Avocado_Slot_Reserved_Message_Section2
		{
			get { return ResourceManager.GetString("Avocado_Slot_Reserved_Message_Section2", resourceCulture); }
		}

		public static string Avocado_Slot_Unavailable
		{
			get { return ResourceManager.GetString("Avocado_Slot_Unavailable", resourceCulture); }
		}

		public static string Avocado_Sort_by_Title
		{
			get { return ResourceManager.GetString("Avocado_Sort_by_Title", resourceCulture); }
		}

		public static string Avocado_Special_offers
		{
			get { return ResourceManager.GetString("Avocado_Special_offers", resourceCulture); }
		}

		public static string AVOCADO_TO_LABEL
		{
			get { return ResourceManager.GetString("AVOCADO_TO_LABEL", resourceCulture); }
		}

		public static string AVOCADO_USUALS_FAIL_MESSAGE
		{
			get { return ResourceManager.GetString("AVOCADO_USUALS_FAIL_MESSAGE", resourceCulture); }
		}

		public static string Avocado_Why_not_try_message
		{
			get { return ResourceManager.GetString("Avocado_Why_not_try_message", resourceCulture); }
		}

		public static string Avocado_Your_Basket_Is_Empty
		{
			get { return ResourceManager.GetString("Avocado_Your_Basket_Is_Empty", resourceCulture); }
		}

		public static string Avocado_Z_to_A
		{
			get { return ResourceManager.GetString("Avocado_Z_to_A", resourceCulture); }
		}

		public static string AvocadoHomeDeliveryCaps
		{
			get { return ResourceManager.GetString("AvocadoHomeDeliveryCaps", resourceCulture); }
		}

		/// <summary>
		/// Properties sharing a stem, such as BasketAdding and BasketRemoving, still make
		/// independent lookups: if one key is absent in a culture it falls back or returns null on
		/// its own without changing what the other returns.
		/// </summary>
		public static string BasketAdding
		{
			get { return ResourceManager.GetString("BasketAdding", resourceCulture); }
		}

		public static string BasketChangeAllSubstitution
		{
			get { return ResourceManager.GetString("BasketChangeAllSubstitution", resourceCulture); }
		}

		public static string BasketGuidePriceAccessibility
		{
			get { return ResourceManager.GetString("BasketGuidePriceAccessibility", resourceCulture); }
		}

		public static string BasketRemoving
		{
			get { return ResourceManager.GetString("BasketRemoving", resourceCulture); }
		}

		public static string BasketSummary
		{
			get { return ResourceManager.GetString("BasketSummary", resourceCulture); }
		}

		/// <summary>
		/// The BasketSummary family shows the limit of fixed strings: a summary that needs counts,
		/// prices or savings must be assembled by the caller from these texts, for example with
		/// string.Format when the stored value holds placeholders.
		/// </summary>
		public static string BasketSummaryGuidePrice
		{
			get { return ResourceManager.GetString("BasketSummaryGuidePrice", resourceCulture); }
		}

		public static string BasketSummaryItems
		{
			get { return ResourceManager.GetString("BasketSummaryItems", resourceCulture); }
		}

		public static string BasketSummarySavings
		{
			get { return ResourceManager.GetString("BasketSummarySavings", resourceCulture); }
		}

		public static string Book_a_slot
		{
			get { return ResourceManager.GetString("Book_a_slot", resourceCulture); }
		}

		public static string BOOKED_SLOT_NOT_AVAILABLE_MESSAGE
		{
			get { return ResourceManager.GetString("BOOKED_SLOT_NOT_AVAILABLE_MESSAGE", resourceCulture); }
		}

		public static string Bulk_Add_Button_Title
		{
			get { return ResourceManager.GetString("Bulk_Add_Button_Title", resourceCulture); }
		}

		public static string bulk_add_failure_Alert_msg
		{
			get { return ResourceManager.GetString("bulk_add_failure_Alert_msg", resourceCulture); }
		}

		public static string Bulk_Add_Products_Alert_Msg
		{
			get { return ResourceManager.GetString("Bulk_Add_Products_Alert_Msg", resourceCulture); }
		}

		public static string Bulk_Add_Products_Alert_Title
		{
			get { return ResourceManager.GetString("Bulk_Add_Products_Alert_Title", resourceCulture); }
		}

		public static string Bulk_Add_Products_Alert_Title_With_Single_Item
		{
			get { return ResourceManager.GetString("Bulk_Add_Products_Alert_Title_With_Single_Item", resourceCulture); }
		}

		/// <summary>
		/// Generic words such as Cancel, OK, YES and NO are single shared keys; changing one resx
		/// entry changes that word everywhere the property is read, with no per-screen copy to keep
		/// in step.
		/// </summary>
		public static string Cancel
		{
			get { return ResourceManager.GetString("Cancel", resourceCulture); }
		}

		public static string CHECKOUT
		{
			get { return ResourceManager.GetString("CHECKOUT", resourceCulture); }
		}

		public static string CHOOSE_AN_ADDRESS
		{
			get { return ResourceManager.GetString("CHOOSE_AN_ADDRESS", resourceCulture); }
		}

		public static string ChooseSlotMethodMessage
		{
			get { return ResourceManager.GetString("ChooseSlotMethodMessage", resourceCulture); }
		}

		public static string CHOOSESLOTTYPE
		{
			get { return ResourceManager.GetString("CHOOSESLOTTYPE", resourceCulture); }
		}

		public static string ClearAllLabel
		{
			get { return ResourceManager.GetString("ClearAllLabel", resourceCulture); }
		}

		public static string CLUBCARD_REGISTRATION_ALERT_CONTINUE_BUTTONTITLE
		{
			get { return ResourceManager.GetString("CLUBCARD_REGISTRATION_ALERT_CONTINUE_BUTTONTITLE", resourceCulture); }
		}

		public static string CLUBCARD_REGISTRATION_ALERT_EDIT_BUTTONTITLE
		{
			get { return ResourceManager.GetString("CLUBCARD_REGISTRATION_ALERT_EDIT_BUTTONTITLE", resourceCulture); }
		}

		public static string CLUBCARD_SALUTATION
		{
			get { return ResourceManager.GetString("CLUBCARD_SALUTATION", resourceCulture); }
		}

		public static string Continue_Button_Title
		{
			get { return ResourceManager.GetString("Continue_Button_Title", resourceCulture); }
		}

		public static string DASHBOARD_AMEND_ORDER_BUTTON
		{
			get { return ResourceManager.GetString("DASHBOARD_AMEND_ORDER_BUTTON", resourceCulture); }
		}

		public static string DASHBOARD_BOOK_SLOT_TITLE_MESSAGE
		{
			get { return ResourceManager.GetString("DASHBOARD_BOOK_SLOT_TITLE_MESSAGE", resourceCulture); }
		}

		public static string DASHBOARD_CHANGE_SLOT_BUTTON
		{
			get { return ResourceManager.GetString("DASHBOARD_CHANGE_SLOT_BUTTON", resourceCulture); }
		}

		public static string DASHBOARD_NO_SLOT_BOOKED_PROMPT
		{
			get { return ResourceManager.GetString("DASHBOARD_NO_SLOT_BOOKED_PROMPT", resourceCulture); }
		}

		public static string DASHBOARD_OFFERS_HALFPRICE_LABEL
		{
			get { return ResourceManager.GetString("DASHBOARD_OFFERS_HALFPRICE_LABEL", resourceCulture); }
		}

		public static string DASHBOARD_OFFERS_ONLY1_LABEL
		{
			get { return ResourceManager.GetString("DASHBOARD_OFFERS_ONLY1_LABEL", resourceCulture); }
		}

		public static string DASHBOARD_OFFERS_TOPOFFERS_LABEL
		{
			get { return ResourceManager.GetString("DASHBOARD_OFFERS_TOPOFFERS_LABEL", resourceCulture); }
		}

		public static string DASHBOARD_ORDER_DUE_TITLE_MESSAGE
		{
			get { return ResourceManager.GetString("DASHBOARD_ORDER_DUE_TITLE_MESSAGE", resourceCulture); }
		}

		public static string DASHBOARD_ORDER_PLACED_TITLE_MESSAGE
		{
			get { return ResourceManager.GetString("DASHBOARD_ORDER_PLACED_TITLE_MESSAGE", resourceCulture); }
		}

		public static string DASHBOARD_SHOP_ALL_GROCERIES
		{
			get { return ResourceManager.GetString("DASHBOARD_SHOP_ALL_GROCERIES", resourceCulture); }
		}

		public static string DASHBOARD_SHOP_SPECIAL_OFFERS
		{
			get { return ResourceManager.GetString("DASHBOARD_SHOP_SPECIAL_OFFERS", resourceCulture); }
		}

		public static string DASHBOARD_SHOP_YOUR_FAVORITES
		{
			get { return ResourceManager.GetString("DASHBOARD_SHOP_YOUR_FAVORITES", resourceCulture); }
		}

		public static string DASHBOARD_SIGN_IN
		{
			get { return ResourceManager.GetString("DASHBOARD_SIGN_IN", resourceCulture); }
		}

		public static string DASHBOARD_SIGN_REGISTER
		{
			get { return ResourceManager.GetString("DASHBOARD_SIGN_REGISTER", resourceCulture); }
		}

		public static string DASHBOARD_SLOT_RESERVED_HEADER
		{
			get { return ResourceManager.GetString("DASHBOARD_SLOT_RESERVED_HEADER", resourceCulture); }
		}

		public static string DASHBOARD_VIEW_ALL
		{
			get { return ResourceManager.GetString("DASHBOARD_VIEW_ALL", resourceCulture); }
		}

		public static string DashboardXmasTitleForiPhone
		{
			get { return ResourceManager.GetString("DashboardXmasTitleForiPhone", resourceCulture); }
		}

		/// <summary>
		/// Keys are checked only at run time. A property whose literal has no resx entry compiles
		/// and runs, returning null on each read, so adding a property without its entry produces
		/// no build error.
		/// </summary>
		public static string Delete_Buttontitle
		{
			get { return ResourceManager.GetString("Delete_Buttontitle", resourceCulture); }
		}

		public static string Dont_have_clubcard_text
		{
			get { return ResourceManager.GetString("Dont_have_clubcard_text", resourceCulture); }
		}

		public static string Download_iPad_App
		{
			get { return ResourceManager.GetString("Download_iPad_App", resourceCulture); }
		}

		public static string Downloading_products_Message
		{
			get { return ResourceManager.GetString("Downloading_products_Message", resourceCulture); }
		}

		public static string Edit
		{
			get { return ResourceManager.GetString("Edit", resourceCulture); }
		}

		/// <summary>
		/// Reading Error, or any other property, before Culture is set is allowed: the null culture
		/// makes the lookup use the reading thread's UI culture, so two threads with different UI
		/// cultures can get different text from the same property.
		/// </summary>
		public static string Error
		{
			get { return ResourceManager.GetString("Error", resourceCulture); }
		}

		public static string FAVOURITES_NO_FAVOURITES
		{
			get { return ResourceManager.GetString("FAVOURITES_NO_FAVOURITES", resourceCulture); }
		}

		public static string Favourites_Title
		{
			get { return ResourceManager.GetString("Favourites_Title", resourceCulture); }
		}

		public static string Favourites_title_LHN
		{
			get { return ResourceManager.GetString("Favourites_title_LHN", resourceCulture); }
		}

		public static string FilterHeaderLabel
		{
			get { return ResourceManager.GetString("FilterHeaderLabel", resourceCulture); }
		}

		public static string Free_Label_Text
		{
			get { return ResourceManager.GetString("Free_Label_Text", resourceCulture); }
		}

		public static string From_Label_Text
		{
			get { return ResourceManager.GetString("From_Label_Text", resourceCulture); }
		}

		public static string Goback
		{
			get { return ResourceManager.GetString("Goback", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_ABOUT
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_ABOUT", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_CONTANT_US
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_CONTANT_US", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_EMAIL
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_EMAIL", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_FEEDBACK_TITLE_NEW
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_FEEDBACK_TITLE_NEW", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_HELP
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_HELP", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_HELP_AND_SUPPORT
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_HELP_AND_SUPPORT", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_PRIVACY_AND_COOKIES
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_PRIVACY_AND_COOKIES", resourceCulture); }
		}

		public static string HELP_AND_ABOUT_TERMS_AND_CONDITION
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_TERMS_AND_CONDITION", resourceCulture); }
		}

		/// <summary>
		/// The returned value is fixed text from the resources; this property reads no assembly or
		/// application version, so any version number shown must be added by the caller.
		/// </summary>
		public static string HELP_AND_ABOUT_VERSION
		{
			get { return ResourceManager.GetString("HELP_AND_ABOUT_VERSION", resourceCulture); }
		}

		public static string Home
		{
			get { return ResourceManager.GetString("Home", resourceCulture); }
		}

		public static string InBasket
		{
			get { return ResourceManager.GetString("InBasket", resourceCulture); }
		}

		public static string Join_Clubcard_Buttontitle
		{
			get { return ResourceManager.GetString("Join_Clubcard_Buttontitle", resourceCulture); }
		}

		public static string JustCheckin_Inline_Message
		{
			get { return ResourceManager.GetString("JustCheckin_Inline_Message", resourceCulture); }
		}

		public static string JustCheckin_Inline_Title
		{
			get { return ResourceManager.GetString("JustCheckin_Inline_Title", resourceCulture); }
		}

		public static string JustCheckiniPadProgressMessageText
		{
			get { return ResourceManager.GetString("JustCheckiniPadProgressMessageText", resourceCulture); }
		}

		public static string JustCheckiniPadProgressMessageTitle
		{
			get { return ResourceManager.GetString("JustCheckiniPadProgressMessageTitle", resourceCulture); }
		}

		public static string Last_Order_Title
		{
			get { return ResourceManager.GetString("Last_Order_Title", resourceCulture); }
		}

		public static string LASTORDER_NO_LIST
		{
			get { return ResourceManager.GetString("LASTORDER_NO_LIST", resourceCulture); }
		}

		public static string LHN_ABOUT_THIS_APP
		{
			get { return ResourceManager.GetString("LHN_ABOUT_THIS_APP", resourceCulture); }
		}

		public static string LHN_Add_your_Clubcard
		{
			get { return ResourceManager.GetString("LHN_Add_your_Clubcard", resourceCulture); }
		}

		public static string LHN_Alert_Message_leaving_the_App
		{
			get { return ResourceManager.GetString("LHN_Alert_Message_leaving_the_App", resourceCulture); }
		}

		public static string LHN_Clothing
		{
			get { return ResourceManager.GetString("LHN_Clothing", resourceCulture); }
		}

		public static string LHN_CLUBCARD_POINTS
		{
			get { return ResourceManager.GetString("LHN_CLUBCARD_POINTS", resourceCulture); }
		}

		public static string LHN_Confirm_sign_out_Message
		{
			get { return ResourceManager.GetString("LHN_Confirm_sign_out_Message", resourceCulture); }
		}

		public static string LHN_Direct
		{
			get { return ResourceManager.GetString("LHN_Direct", resourceCulture); }
		}

		public static string LHN_GROCERIES
		{
			get { return ResourceManager.GetString("LHN_GROCERIES", resourceCulture); }
		}

		public static string LHN_Help_And_Support
		{
			get { return ResourceManager.GetString("LHN_Help_And_Support", resourceCulture); }
		}

		public static string LHN_OTHER_GALTATIA_APPS
		{
			get { return ResourceManager.GetString("LHN_OTHER_GALTATIA_APPS", resourceCulture); }
		}

		public static string LHN_Real_food
		{
			get { return ResourceManager.GetString("LHN_Real_food", resourceCulture); }
		}

		public static string LHN_Saltation_Hello
		{
			get { return ResourceManager.GetString("LHN_Saltation_Hello", resourceCulture); }
		}

		public static string LHN_Sign_out_Button
		{
			get { return ResourceManager.GetString("LHN_Sign_out_Button", resourceCulture); }
		}

		public static string LHN_Store_finder
		{
			get { return ResourceManager.GetString("LHN_Store_finder", resourceCulture); }
		}

		public static string LHN_Wine_bythe_case
		{
			get { return ResourceManager.GetString("LHN_Wine_bythe_case", resourceCulture); }
		}

		public static string LIST_DELIVERY_ADDRESS_INSTRUCTION
		{
			get { return ResourceManager.GetString("LIST_DELIVERY_ADDRESS_INSTRUCTION", resourceCulture); }
		}

		public static string ListIngredientsFailedAdd
		{
			get { return ResourceManager.GetString("ListIngredientsFailedAdd", resourceCulture); }
		}

		public static string MISSED_OFFERS_TITLE
		{
			get { return ResourceManager.GetString("MISSED_OFFERS_TITLE", resourceCulture); }
		}

		public static string My_orders
		{
			get { return ResourceManager.GetString("My_orders", resourceCulture); }
		}

		/// <summary>
		/// Lookups read embedded resources from this assembly and its satellite assemblies, never
		/// from the network, so this message can be read while the device is offline.
		/// </summary>
		public static string NETWORK_UNAVAILABLE
		{
			get { return ResourceManager.GetString("NETWORK_UNAVAILABLE", resourceCulture); }
		}

		public static string NewToGaltatiaMessage
		{
			get { return ResourceManager.GetString("NewToGaltatiaMessage", resourceCulture); }
		}

		public static string NEXT
		{
			get { return ResourceManager.GetString("NEXT", resourceCulture); }
		}

		public static string NO
		{
			get { return ResourceManager.GetString("NO", resourceCulture); }
		}

		public static string No_Products_Found_Message
		{
			get { return ResourceManager.GetString("No_Products_Found_Message", resourceCulture); }
		}

		public static string OK
		{
			get { return ResourceManager.GetString("OK", resourceCulture); }
		}

		public static string OK_GOT_IT
		{
			get { return ResourceManager.GetString("OK_GOT_IT", resourceCulture); }
		}

		/// <summary>
		/// A value used as a separator is returned exactly as stored, including any spaces at its
		/// ends, because GetString does not trim; the spacing of joined text therefore lives in the
		/// resx value.
		/// </summary>
		public static string OrderDeliveryInformationDelimeter
		{
			get { return ResourceManager.GetString("OrderDeliveryInformationDelimeter", resourceCulture); }
		}

		public static string PreviousOrderBannerTitle
		{
			get { return ResourceManager.GetString("PreviousOrderBannerTitle", resourceCulture); }
		}

		public static string Price_Label_Text
		{
			get { return ResourceManager.GetString("Price_Label_Text", resourceCulture); }
		}

		/// <summary>
		/// The five RateTheApp keys are independent entries. A translation may supply some and not
		/// others, in which case each missing one falls back to the neutral text on its own, so one
		/// prompt can mix languages.
		/// </summary>
		public static string RateTheAppLaterButtonTitle
		{
			get { return ResourceManager.GetString("RateTheAppLaterButtonTitle", resourceCulture); }
		}

		public static string RateTheAppMessage
		{
			get { return ResourceManager.GetString("RateTheAppMessage", resourceCulture); }
		}

		public static string RateTheAppNoButtonTitle
		{
			get { return ResourceManager.GetString("RateTheAppNoButtonTitle", resourceCulture); }
		}

		public static string RateTheAppOkButtonTitle
		{
			get { return ResourceManager.GetString("RateTheAppOkButtonTitle", resourceCulture); }
		}

		public static string RateTheAppTitle
		{
			get { return ResourceManager.GetString("RateTheAppTitle", resourceCulture); }
		}

		public static string RefineTitle
		{
			get { return ResourceManager.GetString("RefineTitle", resourceCulture); }
		}

		public static string Remove_Card_Buttontitle
		{
			get { return ResourceManager.GetString("Remove_Card_Buttontitle", resourceCulture); }
		}

		public static string Save_Buttontitle
		{
			get { return ResourceManager.GetString("Save_Buttontitle", resourceCulture); }
		}

		public static string SaveBy
		{
			get { return ResourceManager.GetString("SaveBy", resourceCulture); }
		}

		public static string ScanButtonTitle
		{
			get { return ResourceManager.GetString("ScanButtonTitle", resourceCulture); }
		}

		public static string ScanInstructions
		{
			get { return ResourceManager.GetString("ScanInstructions", resourceCulture); }
		}

		public static string ScanIt
		{
			get { return ResourceManager.GetString("ScanIt", resourceCulture); }
		}

		public static string SEARCH
		{
			get { return ResourceManager.GetString("SEARCH", resourceCulture); }
		}

		/// <summary>
		/// The text depends on the Culture in effect when the property is read. Strings already
		/// handed out do not change, so code that sets Culture must read this and every other
		/// property again to show the new language.
		/// </summary>
		public static string SetLanguageTitle
		{
			get { return ResourceManager.GetString("SetLanguageTitle", resourceCulture); }
		}

		public static string Shop_All_Grocery
		{
			get { return ResourceManager.GetString("Shop_All_Grocery", resourceCulture); }
		}

		public static string SHOPPINGLIST_HEADER_TITLE
		{
			get { return ResourceManager.GetString("SHOPPINGLIST_HEADER_TITLE", resourceCulture); }
		}

		public static string SHOPPINGLIST_VIEWMORE
		{
			get { return ResourceManager.GetString("SHOPPINGLIST_VIEWMORE", resourceCulture); }
		}

		public static string Sign_In
		{
			get { return ResourceManager.GetString("Sign_In", resourceCulture); }
		}

		public static string SORRY
		{
			get { return ResourceManager.GetString("SORRY", resourceCulture); }
		}

		public static string SortHeaderLabel
		{
			get { return ResourceManager.GetString("SortHeaderLabel", resourceCulture); }
		}

		/// <summary>
		/// Numbered keys are separate names, not an indexed list: nothing here lets a caller loop
		/// over them by number, so a fourth title would need its own resx entry and its own
		/// property.
		/// </summary>
		public static string SpecialOffer1Title
		{
			get { return ResourceManager.GetString("SpecialOffer1Title", resourceCulture); }
		}

		public static string SpecialOffer2Title
		{
			get { return ResourceManager.GetString("SpecialOffer2Title", resourceCulture); }
		}

		public static string SpecialOffer3Title
		{
			get { return ResourceManager.GetString("SpecialOffer3Title", resourceCulture); }
		}

		public static string SPECIALOFFER_HALFPRICE_EMPTY
		{
			get { return ResourceManager.GetString("SPECIALOFFER_HALFPRICE_EMPTY", resourceCulture); }
		}

		public static string SPECIALOFFER_ONLY1_EMPTY
		{
			get { return ResourceManager.GetString("SPECIALOFFER_ONLY1_EMPTY", resourceCulture); }
		}

		public static string SPECIALOFFER_TOPOFFER_EMPTY
		{
			get { return ResourceManager.GetString("SPECIALOFFER_TOPOFFER_EMPTY", resourceCulture); }
		}

		public static string Substitute_View_Title
		{
			get { return ResourceManager.GetString("Substitute_View_Title", resourceCulture); }
		}

		/// <summary>
		/// The three help messages are read separately; whether they are shown together, and in
		/// what order, is decided by the caller, since each property returns only its own entry.
		/// </summary>
		public static string Substitution_HelpMessage1
		{
			get { return ResourceManager.GetString("Substitution_HelpMessage1", resourceCulture); }
		}

		public static string Substitution_HelpMessage2
		{
			get { return ResourceManager.GetString("Substitution_HelpMessage2", resourceCulture); }
		}

		public static string Substitution_HelpMessage3
		{
			get { return ResourceManager.GetString("Substitution_HelpMessage3", resourceCulture); }
		}

		public static string Substitution_Title
		{
			get { return ResourceManager.GetString("Substitution_Title", resourceCulture); }
		}

		public static string Try_Again
		{
			get { return ResourceManager.GetString("Try_Again", resourceCulture); }
		}

		public static string Unavailable_Message
		{
			get { return ResourceManager.GetString("Unavailable_Message", resourceCulture); }
		}

		public static string USUALS_NO_USUALS
		{
			get { return ResourceManager.GetString("USUALS_NO_USUALS", resourceCulture); }
		}

		public static string WelcomeMessage
		{
			get { return ResourceManager.GetString("WelcomeMessage", resourceCulture); }
		}

		/// <summary>
		/// New keys follow this same getter: pass the exact resx key and the resourceCulture field,
		/// which is the value the Culture property reads and writes, so every string shares one
		/// culture setting.
		/// </summary>
		public static string YES
		{
			get { return ResourceManager.GetString("YES", resourceCulture); }
		}

		#endregion
	}
}
