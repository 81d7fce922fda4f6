using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Checks that a new customer may register, before the details are asked for.
	/// </summary>
	public class RegisterCmdParamVO : DataCmdParamVO
	{
		#region Properties

		public String Email { get; set; }
		public String Postcode { get; set; }
		public String Clubcard { get; set; }

		#endregion

		#region Constructors

		public RegisterCmdParamVO()
		{
		}

		public RegisterCmdParamVO(String email, String postcode, String clubcard)
		{
			Email = email;
			Postcode = postcode;
			Clubcard = clubcard;
		}

		#endregion
	}
}
