/*
 * Holds the grant type and the user's credentials for the sign-in command; the constructor sets
 * all three, and each stays settable afterwards.
 */
using System;
using NorleVio.Core.DataCmdParamVOs;

namespace NorleVio.Identity.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Parameters of the sign-in command (DoLogin).
	/// </summary>
	public class TokenCmdParamVO : DataCmdParamVO
	{
		public TokenCmdParamVO(GrantType grantType, String username, String password)
		{
			GrantType = grantType;
			Username = username;
			Password = password;
		}

		public GrantType GrantType { get; set; }
		public String Username { get; set; }
		public String Password { get; set; }
	}
}
