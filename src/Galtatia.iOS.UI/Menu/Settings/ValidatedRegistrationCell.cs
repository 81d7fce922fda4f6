using Foundation;
using UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A registration row that hosts a given ValidatedTextField as a subview, on a clear background
	/// with no selection highlight.
	/// </summary>
	public class ValidatedRegistrationCell : UITableViewCell
	{
		public const int CellHeight = 53;
		public ValidatedTextField TextField;

		public ValidatedRegistrationCell() : base()
		{
			SelectionStyle = UITableViewCellSelectionStyle.None;
		}

		/// <summary>
		/// Init stores and adds the field, so it should be called once per cell.
		/// </summary>
		public void Init(ValidatedTextField textField)
		{
			TextField = textField;

			AddSubview(textField);

			BackgroundColor = UIColor.Clear;
		}
	}
}
