namespace NorleVio.Identity.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// How a sign-in token is asked for.
	/// </summary>
	public enum GrantType
	{
		Password
	}
}
