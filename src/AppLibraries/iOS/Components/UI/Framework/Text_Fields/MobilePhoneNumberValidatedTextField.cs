/*
 * Number-pad field for a mobile number, created from a storyboard handle or in code. ValidateField
 * applies the base checks, then accepts an allowed empty field without calling the validator;
 * otherwise Validator.IsMobilePhoneNumber decides.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.Common.General;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("MobilePhoneNumberValidatedTextField")]
	public class MobilePhoneNumberValidatedTextField : ValidatedTextField
	{
		public MobilePhoneNumberValidatedTextField (IntPtr handle) : base(handle)
		{
			DefaultErrorMessage = CommonResources.Registration_ErrorMobileNumber_Message;
			KeyboardType = UIKeyboardType.NumberPad;
        }

        public MobilePhoneNumberValidatedTextField()
        {
            DefaultErrorMessage = CommonResources.Registration_ErrorMobileNumber_Message;
            KeyboardType = UIKeyboardType.NumberPad;
        }

        public override bool ValidateField()
        {
            if (base.ValidateField())
            {
                // ValidateEmpty is true only when CanBeEmpty is set and the text is null or empty,
                // which skips the format check; e.g. an optional blank field passes.
                if (ValidateEmpty())
                {
                    return true;
                }
                else if (!Validator.IsMobilePhoneNumber(Text))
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
