namespace Grocery.Common
{
	/// <summary>
	/// Whether a filter is offered for a product list (Applicable) and whether turning it on can give products (Available).
	/// </summary>
	public class FilterAvailability
	{
		#region Properties

		public bool Applicable { get; set; }
		public bool Available { get; set; }

		#endregion

		#region Constructors

		public FilterAvailability()
		{
		}

		public FilterAvailability(bool applicable, bool available)
		{
			Applicable = applicable;
			Available = available;
		}

		#endregion
	}
}
