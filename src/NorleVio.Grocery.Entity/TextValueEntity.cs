using System;

namespace NorleVio.Grocery.Entity
{
	/// <summary>
	/// One choice of a pick list (a title, a house name, a property type): the text shown and the value sent.
	/// </summary>
	public class TextValueEntity
	{
		#region Properties

		public String Text { get; set; }
		public String Value { get; set; }

		#endregion

		#region Constructors

		public TextValueEntity()
		{
		}

		#endregion
	}
}
