namespace NorleVio.Core.ActionVOs
{
	/// <summary>
	/// Status codes of the identity commands (sign-in, registration).
	/// </summary>
	public enum ResponseErrors
	{
		NO_ERROR = 0
	}
}
