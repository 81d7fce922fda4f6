// Part of the working replacement of the grocery back end: the basket, its totals, multi-buy savings and Clubcard points.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NorleVio.Core.ActionVOs;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	/// <summary>
	/// A basket priced: its totals, its lines as the app shows them, the multi-buy savings and the points it earns.
	/// </summary>
	public class PricedBasket
	{
		public BasketEntity BasketEntity { get; set; }
		public List<BasketLineItemEntity> LineItems { get; set; }
		public float MultiBuySavings { get; set; }
		public int ClubcardPoints { get; set; }
	}

	public class BasketRules
	{
		#region Constants

		const String CatchWeightProductType = "CatchWeightProduct";
		const String AllLineItems = "Y";

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public BasketRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<ListBasketCmdParamVO>("BasketManagerListBasket", ListBasket);
			server.Register<BasketGuideCmdParamVO>("BasketManagerBasketGuide", BasketGuide);
			server.Register<ChangeBasketCmdParamVO>("BasketManagerChangeBasket", ChangeBasket);
			server.Register<EmptyBasketCmdParamVO>("BasketManagerEmptyBasket", EmptyBasket);
			server.Register<SetBasketSubstitutionCmdParamVO>("BasketManagerSetBasketSubstitution", SetBasketSubstitution);
		}

		#endregion

		#region Rules

		DataCmdResponseVO ListBasket(Session session, ListBasketCmdParamVO param)
		{
			PricedBasket priced = Price(state, session.Basket, param.IsSurchargeMessageRequired);
			ListBasketCmdResponse response = new ListBasketCmdResponse();
			response.BasketEntity = priced.BasketEntity;
			response.BasketLineItems = priced.LineItems;
			response.BasketGuideMultiBuySavings = priced.MultiBuySavings;
			response.BasketTotalClubcardPoints = priced.ClubcardPoints;
			return response;
		}

		DataCmdResponseVO BasketGuide(Session session, BasketGuideCmdParamVO param)
		{
			BasketGuideCmdResponse response = new BasketGuideCmdResponse();
			response.BasketEntity = Price(state, session.Basket, param.IsSurchargeMessageRequired).BasketEntity;
			return response;
		}

		/// <summary>
		/// MultiAdd: ProductIdsWithQuantities "pid~qty[~weight]|..." adds each signed qty to its line (empty items skipped,
		/// unknown products left out). Otherwise one line: Quantity above 0 sets its quantity; BaseProductId marks a
		/// substitution or picker-note change, which sets the line's choices. Quantities stay within 0 and the
		/// product's limit; the whole basket's lines come back when GetLineItemsOption is "Y".
		/// </summary>
		DataCmdResponseVO ChangeBasket(Session session, ChangeBasketCmdParamVO param)
		{
			Basket basket = session.Basket;
			if (param.MultiAdd)
			{
				foreach (String item in (param.ProductIdsWithQuantities ?? String.Empty).Split('|'))
				{
					String[] parts = item.Split('~');
					int quantity;
					if (parts.Length < 2 || state.ProductWithId(parts[0].Trim()) == null || !int.TryParse(parts[1], out quantity))
					{
						continue;
					}
					AddToLine(state, basket, parts[0].Trim(), quantity, parts.Length > 2 ? Math.Abs(ParseWeight(parts[2])) : 0);
				}
			}
			else
			{
				if (state.ProductWithId(param.ProductId) == null)
				{
					return Reply.WithStatus<ChangeBasketCmdResponse>((int)ResponseCode.ERRPROD_INVALID, "Sorry, this product could not be found.");
				}
				if (param.Quantity > 0)
				{
					BasketLine current = basket.LineFor(param.ProductId);
					AddToLine(state, basket, param.ProductId, param.Quantity - (current == null ? 0 : current.Quantity), 0);
				}
				if (param.BaseProductId != null)
				{
					BasketLine line = basket.LineFor(param.ProductId);
					if (line == null)
					{
						return Reply.InvalidInput<ChangeBasketCmdResponse>("This product is not in your basket.");
					}
					line.SubstitutionOption = param.Substitution.ToString();
					if (param.NoteForShopper != null)
					{
						line.NoteForPersonalShopper = param.NoteForShopper;
					}
					line.SubstitutionNote = param.Substitution == SubstitutionOption.Describe ? (param.SubstitutionNote ?? line.SubstitutionNote) : String.Empty;
				}
			}

			PricedBasket priced = Price(state, basket, param.IsSurchargeMessageRequired);
			ChangeBasketCmdResponse response = new ChangeBasketCmdResponse();
			response.BasketEntity = priced.BasketEntity;
			response.BasketLineItems = param.MultiAdd && param.GetLineItemsOption != AllLineItems ? new List<BasketLineItemEntity>() : priced.LineItems;
			response.BasketGuideMultiBuySavings = priced.MultiBuySavings;
			response.BasketTotalClubcardPoints = priced.ClubcardPoints;
			return response;
		}

		DataCmdResponseVO EmptyBasket(Session session, EmptyBasketCmdParamVO param)
		{
			session.Basket.Lines.Clear();
			EmptyBasketCmdResponse response = new EmptyBasketCmdResponse();
			response.BasketEntity = Price(state, session.Basket, false).BasketEntity;
			return response;
		}

		/// <summary>
		/// Substitute: every line left to the picker (None); DontSubstitute: no line substituted.
		/// </summary>
		DataCmdResponseVO SetBasketSubstitution(Session session, SetBasketSubstitutionCmdParamVO param)
		{
			SubstitutionOption option = param.SubstitutionOption == BasketSubstitutionOption.Substitute ? SubstitutionOption.None : SubstitutionOption.NoSubstitutions;
			foreach (BasketLine line in session.Basket.Lines)
			{
				line.SubstitutionOption = option.ToString();
				line.SubstitutionNote = String.Empty;
			}
			return new DataCmdResponseVO();
		}

		#endregion

		#region Lines

		/// <summary>
		/// How many of the product one basket may hold: its maximum purchase quantity within the stock, none when unavailable.
		/// </summary>
		public static int Limit(CatalogueItem item)
		{
			return item.Product.IsAvailable ? Math.Min(item.Product.MaximumPurchaseQuantity, item.Stock) : 0;
		}

		/// <summary>
		/// Adds a signed quantity to the product's line, within 0 and the limit; a weight above 0 becomes the line's catch weight.
		/// </summary>
		public static void AddToLine(State state, Basket basket, String productId, int quantity, float catchWeight)
		{
			CatalogueItem item = state.ProductWithId(productId);
			if (item == null)
			{
				return;
			}
			BasketLine line = basket.LineFor(productId);
			if (line == null)
			{
				line = new BasketLine { ProductId = productId, CatchWeight = item.Product.CatchWeight };
				basket.Lines.Add(line);
			}
			line.Quantity = Math.Max(0, Math.Min(Limit(item), line.Quantity + quantity));
			if (catchWeight > 0)
			{
				line.CatchWeight = catchWeight;
			}
			if (line.Quantity == 0)
			{
				basket.Lines.Remove(line);
			}
		}

		static float ParseWeight(String text)
		{
			float weight;
			if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
			{
				float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out weight);
			}
			return weight;
		}

		#endregion

		#region Prices

		/// <summary>
		/// Prices the basket: each line at quantity x price (catch weight: quantity x weight x unit price), less the
		/// multi-buy savings; 1 Clubcard point per whole pound; a surcharge message below the minimum basket value.
		/// </summary>
		public static PricedBasket Price(State state, Basket basket, bool surchargeMessageRequired)
		{
			PricedBasket priced = new PricedBasket();
			priced.LineItems = new List<BasketLineItemEntity>();
			float linesTotal = 0;
			int itemsCount = 0;
			foreach (BasketLine line in basket.Lines)
			{
				CatalogueItem item = state.ProductWithId(line.ProductId);
				BasketLineItemEntity lineItem = LineItem(state, item, line);
				priced.LineItems.Add(lineItem);
				linesTotal += lineItem.BasketLineGuidePrice;
				itemsCount += line.Quantity;
			}

			priced.MultiBuySavings = Money(MultiBuySavings(state, basket));
			float guidePrice = Money(linesTotal - priced.MultiBuySavings);
			priced.ClubcardPoints = (int)Math.Floor(guidePrice);
			priced.BasketEntity = new BasketEntity { BasketGuidePrice = guidePrice, TotalItemsCount = itemsCount };
			if (surchargeMessageRequired && guidePrice > 0 && guidePrice < state.MinimumBasketValue)
			{
				priced.BasketEntity.BasketSurchargeMsg = String.Format(CultureInfo.InvariantCulture, "A £{0:0.00} charge applies to orders under £{1:0.00}.", state.BasketSurcharge, state.MinimumBasketValue);
				priced.BasketEntity.BasketSurchargeHelpMsg = String.Format(CultureInfo.InvariantCulture, "Spend £{0:0.00} more to avoid the charge.", state.MinimumBasketValue - guidePrice);
			}
			return priced;
		}

		static BasketLineItemEntity LineItem(State state, CatalogueItem item, BasketLine line)
		{
			ProductEntity product = item.Product;
			BasketLineItemEntity lineItem = new BasketLineItemEntity
			{
				ProductId = product.ProductId,
				BaseProductId = product.BaseProductId,
				EANBarcode = product.EANBarcode,
				Name = product.Name,
				Price = product.Price,
				PriceDescription = product.PriceDescription,
				UnitPrice = product.UnitPrice,
				UnitType = product.UnitType,
				ProductType = product.ProductType,
				CatchWeight = line.CatchWeight.ToString(CultureInfo.InvariantCulture),
				MaximumPurchaseQuantity = product.MaximumPurchaseQuantity,
				AddEnabled = line.Quantity < Limit(item) ? "Y" : "N",
				DeleteEnabled = "Y",
				IsAvailable = product.IsAvailable,
				Message = product.Message,
				OfferID = product.OfferID,
				OfferPromotion = product.OfferPromotion,
				OfferValidity = product.OfferValidity,
				ImagePath = product.ImagePath,
				LargeImagePath = product.LargeImagePath,
				BasketLineQuantity = line.Quantity,
				BasketLineGuidePrice = Money(line.Quantity * UnitGuidePrice(item, line)),
				BasketLinePromoMessage = product.OfferPromotion,
				NoteForPersonalShopper = line.NoteForPersonalShopper,
				SubstitutionOption = line.SubstitutionOption,
				SubstitutionNote = line.SubstitutionNote
			};
			return lineItem;
		}

		static float UnitGuidePrice(CatalogueItem item, BasketLine line)
		{
			return item.Product.ProductType == CatchWeightProductType ? line.CatchWeight * item.Product.UnitPrice : item.Product.Price;
		}

		/// <summary>
		/// For each multi-buy ("Any N for £X"), the units of its products, dearest first, go in groups of N;
		/// each full group saves its price less X.
		/// </summary>
		static float MultiBuySavings(State state, Basket basket)
		{
			float savings = 0;
			foreach (Offer offer in state.Offers.Where(o => o.BuyQuantity > 0))
			{
				List<float> unitPrices = new List<float>();
				foreach (BasketLine line in basket.Lines)
				{
					CatalogueItem item = state.ProductWithId(line.ProductId);
					if (item.Product.OfferID == offer.OfferID)
					{
						unitPrices.AddRange(Enumerable.Repeat(UnitGuidePrice(item, line), line.Quantity));
					}
				}
				unitPrices = unitPrices.OrderByDescending(p => p).ToList();
				for (int group = 0; (group + 1) * offer.BuyQuantity <= unitPrices.Count; group++)
				{
					float groupPrice = unitPrices.Skip(group * offer.BuyQuantity).Take(offer.BuyQuantity).Sum();
					savings += Math.Max(0, groupPrice - offer.ForPrice);
				}
			}
			return savings;
		}

		static float Money(float amount)
		{
			return (float)Math.Round(amount, 2, MidpointRounding.AwayFromZero);
		}

		#endregion
	}
}
