/*
 * Sends the AddProfile command, built from the RegisterUser passed to the constructor or set
 * through SetParams.
 */
using System;
using NorleVio.Grocery.DataCmdParamVOs.Tactical;
using NorleVio.Core.DataCmdParamVOs;
using Galtatia.Common.Providers;

namespace Galtatia.Common.Providers.IdentityV1
{
	public class RegisterV1UserProvider : RegisterUserProvider
	{
		private const String CommandName = "AddProfile";

		public RegisterV1UserProvider(Galtatia.Common.Entities.RegisterUser newUser) : base(newUser)
		{
		}

		public RegisterV1UserProvider() : base()
		{
		}

		#region implemented abstract members of Provider

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			// newUser must be set before Update, and TitleInfo and StreetInfo must be non-null
			// because their Value is read. Three positions are filled with string.Empty rather
			// than user data.
			AddProfileCmdParamVO reqParamVO = new AddProfileCmdParamVO (newUser.Email, newUser.Postcode, newUser.Clubcard, newUser.TitleInfo.Value, newUser.FirstName, string.Empty, newUser.LastName, newUser.StreetInfo.Value, newUser.Town, newUser.Nickname, newUser.DayTimeNumber, newUser.EveningNumber, newUser.MobileNumber, newUser.Password, string.Empty, string.Empty);

			return reqParamVO;
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

		#endregion
	}






}
