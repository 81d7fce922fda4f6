namespace Grocery.Common
{
	//The answers the questionnaire (IQuestionnaireController) takes

	public enum AffluenceOptions
	{
		None
	}

	public enum FamilySizeOptions
	{
		None
	}

	public enum Baby
	{
		None
	}
}
