// Part of the working replacement of the grocery back end: Clubcard points.
using System;
using NorleVio.Core.DataCmdResponseVOs;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Grocery.DataCmdResponseVOs;
using NorleVio.Grocery.Entity.Tactical;

namespace GroceryServer
{
	public class ClubcardRules
	{
		#region Constants

		const float PointValue = 0.01f;

		#endregion

		#region Fields

		readonly State state;

		#endregion

		#region Constructor

		public ClubcardRules(State state)
		{
			this.state = state;
		}

		public void Register(Server server)
		{
			server.Register<ClubcardPointCmdParamVO>("ClubcardPoint", ClubcardPoint);
		}

		#endregion

		#region Rules

		/// <summary>
		/// The points of the card and their worth (1p each) when the card number is valid, known and the postcode is its holder's.
		/// </summary>
		DataCmdResponseVO ClubcardPoint(Session session, ClubcardPointCmdParamVO param)
		{
			String number = (param.ClubcardNumber ?? String.Empty).Trim();
			Customer holder = IdentityRules.IsClubcardNumber(number) ? state.Customers.Find(c => c.Clubcard == number) : null;
			if (holder == null || State.NormalisePostcode(holder.Postcode) != State.NormalisePostcode(param.Postcode))
			{
				return Reply.WithStatus<ClubcardPointCmdResponse>(Status.ClubcardRejected, "Sorry, this Clubcard number and postcode do not match.");
			}
			ClubcardPointCmdResponse response = new ClubcardPointCmdResponse();
			response.ClubcardPoint = new ClubcardPointEntity
			{
				ClubcardPoints = holder.ClubcardPoints,
				Value = (float)Math.Round(holder.ClubcardPoints * PointValue, 2)
			};
			return response;
		}

		#endregion
	}
}
