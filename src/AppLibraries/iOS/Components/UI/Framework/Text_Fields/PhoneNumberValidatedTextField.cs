/*
 * Number-pad field for a phone number, created from a storyboard handle or in code. ValidateField
 * runs the base checks, lets an allowed empty field pass, and otherwise requires
 * Validator.IsPhoneNumber, storing DefaultErrorMessage on failure.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.Common.General;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("PhoneNumberValidatedTextField")]
	public class PhoneNumberValidatedTextField : ValidatedTextField
	{
		public PhoneNumberValidatedTextField (IntPtr handle) : base(handle)
		{
			DefaultErrorMessage = CommonResources.Registration_Eveningnumber_Placeholder;
			KeyboardType = UIKeyboardType.NumberPad;
		}
		
		public PhoneNumberValidatedTextField ()
		{
			DefaultErrorMessage = CommonResources.Registration_Eveningnumber_Placeholder;
			KeyboardType = UIKeyboardType.NumberPad;
		}

        public override bool ValidateField()
        {
            if (base.ValidateField())
            {
                // An empty optional field ends validation as success before the format check, so
                // an empty string never reaches IsPhoneNumber.
                if (ValidateEmpty())
                {
                    return true;
                }
                else if (!Validator.IsPhoneNumber(Text))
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
