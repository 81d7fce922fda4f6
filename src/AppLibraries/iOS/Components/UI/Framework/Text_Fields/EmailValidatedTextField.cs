/*
 * Email-keyboard field that runs the base empty and length rules first, then Validator.IsEmail on
 * the text, and stores DefaultErrorMessage when that rejects it.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.Common.General;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("EmailValidatedTextField")]
	public class EmailValidatedTextField : ValidatedTextField
	{
		public EmailValidatedTextField (IntPtr handle) : base(handle)
		{
			DefaultErrorMessage = CommonResources.Registration_ErrorEmail_Message;
			KeyboardType = UIKeyboardType.EmailAddress;
		}
		
		public override bool ValidateField()
		{
			if(base.ValidateField())
			{
				if(!Validator.IsEmail(Text))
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
