/*
 * Carries the fields of a new delivery address as settable properties; Controller serializes them
 * by property name into the POST body.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Adds a delivery address (the house chosen from the postcode's list) and makes it the one in use.
	/// </summary>
	public class AddNewDeliveryAddressCmdParamVO : DataCmdParamVO
	{
		#region Properties

		/// <summary>
		/// Each property name is the JSON key the back end receives, so renaming one changes the
		/// request.
		/// </summary>
		public String Postcode { get; set; }
		public String Nickname { get; set; }
		public String HouseName { get; set; }
		public String PropertyType { get; set; }
		public String DaytimeNumber { get; set; }
		public String EveningNumber { get; set; }
		public String MobileNumber { get; set; }

		#endregion

		#region Constructors

		public AddNewDeliveryAddressCmdParamVO()
		{
		}

		/// <summary>
		/// Leaves MobileNumber null; Controller's default JSON settings still write it, as null.
		/// </summary>
		public AddNewDeliveryAddressCmdParamVO(String postcode, String nickname, String houseName, String propertyType, String daytimeNumber, String eveningNumber)
		{
			Postcode = postcode;
			Nickname = nickname;
			HouseName = houseName;
			PropertyType = propertyType;
			DaytimeNumber = daytimeNumber;
			EveningNumber = eveningNumber;
		}

		/// <summary>
		/// Same as the six-argument form, plus the mobile number.
		/// </summary>
		public AddNewDeliveryAddressCmdParamVO(String postcode, String nickname, String houseName, String propertyType, String daytimeNumber, String eveningNumber, String mobileNumber)
		{
			Postcode = postcode;
			Nickname = nickname;
			HouseName = houseName;
			PropertyType = propertyType;
			DaytimeNumber = daytimeNumber;
			EveningNumber = eveningNumber;
			MobileNumber = mobileNumber;
		}

		#endregion
	}
}
