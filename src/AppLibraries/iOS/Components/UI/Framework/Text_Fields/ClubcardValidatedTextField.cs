/*
 * Number-pad field limited to 18 characters that must pass the base empty and length checks and
 * then Validator.IsClubcard.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.Common.General;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("ClubcardValidatedTextField")]
	public class ClubcardValidatedTextField : ValidatedTextField
	{
		public ClubcardValidatedTextField (IntPtr handle) : base(handle)
		{
			DefaultErrorMessage = CommonResources.Registration_ErrorClubcard_Message;
			KeyboardType = UIKeyboardType.NumberPad;
			MaxLength = 18;
		}
		
		public override bool ValidateField()
		{
			if(base.ValidateField())
			{
				var validationText = Text;
				
				// Null text reaches the validator as an empty string, which happens when
				// CanBeEmpty lets an empty field through the base check.
				if(string.IsNullOrEmpty(validationText))
				{
					validationText = "";
				}

				if(!Validator.IsClubcard(validationText))
				{
					_errorMessage = DefaultErrorMessage;
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return false;
			}
		}
	}
}
