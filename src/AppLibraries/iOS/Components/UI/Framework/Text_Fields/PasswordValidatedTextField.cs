/*
 * Secure-entry field with a 16-point HelveticaNeue font. After the base checks, it fails with
 * DefaultErrorMessage when the text is null or empty.
 */
using System;
using Foundation;
using UIKit;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	[Register ("PasswordValidatedTextField")]
	public class PasswordValidatedTextField : ValidatedTextField
	{
		public PasswordValidatedTextField (IntPtr handle) : base(handle)
		{
			DefaultErrorMessage = CommonResources.Registration_ErrorPasswordLength_Message;
			SecureTextEntry = true;
		}
		
		public PasswordValidatedTextField ()
		{
			SecureTextEntry = true;
		}
		
	    public override void setup()
		{
			// Base setup runs first so this font replaces the one it sets.
			base.setup ();
			
			Font = UIFont.FromName ("HelveticaNeue", 16.0f);
		}

		public override bool ValidateField()
		{
			if(base.ValidateField())
			{
				if (Text == null || Text.Length < 1)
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
