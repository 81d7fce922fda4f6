/*
 * All-caps field limited to 8 characters that, once the base empty and length checks pass, must
 * satisfy Validator.IsPostcode or stores DefaultErrorMessage as its error.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.Common.General;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("PostcodeValidatedTextField")]
	public class PostcodeValidatedTextField : ValidatedTextField
	{
		public PostcodeValidatedTextField (IntPtr handle) : base(handle)
		{
			DefaultErrorMessage = CommonResources.Registration_ErrorPostcode_Message;
			AutocapitalizationType = UITextAutocapitalizationType.AllCharacters;
			MaxLength = 8;
		}
		
		public override bool ValidateField()
		{
			if(base.ValidateField())
			{
				if(!Validator.IsPostcode(Text))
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
