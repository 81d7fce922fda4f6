/*
 * Gives each shared UI string as a static property. Each property looks up the key spelled exactly
 * like its own name through one ResourceManager, using the culture held in Culture. A missing key
 * gives null, not an exception.
 */
using System.Globalization;
using System.Resources;

namespace Galtatia.Common.Resources
{
	/// <summary>
	/// The strings shared by the Galtatia apps: sign-in, registration, customer services and accessibility labels.
	/// Reads the strings of CommonResources.resx (and its culture files) for the culture set in Culture.
	/// </summary>
	public class CommonResources
	{
		#region Private fields

		/// <summary>
		/// Created on first read of ResourceManager and then reused by every string property.
		/// </summary>
		private static ResourceManager resourceMan;
		/// <summary>
		/// Null until Culture is set. GetString then uses the current thread's UI culture.
		/// </summary>
		private static CultureInfo resourceCulture;

		#endregion

		#region Constructors

		/// <summary>
		/// Internal, so other assemblies cannot create instances; every member is static in any
		/// case.
		/// </summary>
		internal CommonResources()
		{
		}

		#endregion

		#region Resource manager and culture

		public static ResourceManager ResourceManager
		{
			get
			{
				// Lazy creation: the first property read builds the manager, and later reads reuse
				// it.
				if (resourceMan == null)
				{
					// The base name must match the name of the embedded resources in this
					// assembly; if it differs, the lookups fail at the first GetString rather than
					// here.
					resourceMan = new ResourceManager("Galtatia.Common.Resources.CommonResources", typeof(CommonResources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// Shared by all callers: setting it changes the language of every string read afterwards,
		/// not of strings already fetched.
		/// </summary>
		public static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		#endregion

		#region Strings

		public static string Cancel
		{
			// Looked up again on each read, so a change to Culture takes effect at the next read.
			get { return ResourceManager.GetString("Cancel", resourceCulture); }
		}

		public static string CustomerServices_Detail1
		{
			// The Detail, Header and Number strings come in numbered pairs, each under its own
			// key, so the two parts can differ per culture.
			get { return ResourceManager.GetString("CustomerServices_Detail1", resourceCulture); }
		}

		public static string CustomerServices_Detail2
		{
			get { return ResourceManager.GetString("CustomerServices_Detail2", resourceCulture); }
		}

		public static string CustomerServices_Header1
		{
			get { return ResourceManager.GetString("CustomerServices_Header1", resourceCulture); }
		}

		public static string CustomerServices_Header2
		{
			get { return ResourceManager.GetString("CustomerServices_Header2", resourceCulture); }
		}

		public static string CustomerServices_Header_Main
		{
			get { return ResourceManager.GetString("CustomerServices_Header_Main", resourceCulture); }
		}

		public static string CustomerServices_Number1
		{
			// Returned as stored text, with no formatting or checking applied here.
			get { return ResourceManager.GetString("CustomerServices_Number1", resourceCulture); }
		}

		public static string CustomerServices_Number2
		{
			get { return ResourceManager.GetString("CustomerServices_Number2", resourceCulture); }
		}

		public static string CustomerServices_Title
		{
			get { return ResourceManager.GetString("CustomerServices_Title", resourceCulture); }
		}

		public static string CustomerServicesButtonTitle
		{
			// The key keeps the property's exact casing; ResourceManager matches keys
			// case-sensitively by default.
			get { return ResourceManager.GetString("CustomerServicesButtonTitle", resourceCulture); }
		}

		public static string Email_Placeholder
		{
			// The placeholder strings are only read here; showing them in fields is up to the
			// caller.
			get { return ResourceManager.GetString("Email_Placeholder", resourceCulture); }
		}

		public static string Galtatia_Title
		{
			get { return ResourceManager.GetString("Galtatia_Title", resourceCulture); }
		}

		public static string GALTATIA_UI_NETWORK_UNAVAILABLE
		{
			// An all-capitals key, used as it stands; renaming the property without renaming the
			// key would make it return null.
			get { return ResourceManager.GetString("GALTATIA_UI_NETWORK_UNAVAILABLE", resourceCulture); }
		}

		public static string LHN_Saltation_Hello
		{
			// With no entry for the chosen culture or its parents, the neutral resources are used;
			// if the key is missing there too, the result is null.
			get { return ResourceManager.GetString("LHN_Saltation_Hello", resourceCulture); }
		}

		public static string LHN_Sign_out
		{
			get { return ResourceManager.GetString("LHN_Sign_out", resourceCulture); }
		}

		public static string Next
		{
			get { return ResourceManager.GetString("Next", resourceCulture); }
		}

		public static string OK
		{
			// Read the same way as every other string, through GetString with the shared culture.
			get { return ResourceManager.GetString("OK", resourceCulture); }
		}

		public static string Password_Placeholder
		{
			get { return ResourceManager.GetString("Password_Placeholder", resourceCulture); }
		}

		public static string Registration_AcceptTC
		{
			// The registration strings are read one at a time, so each screen fetches only the
			// keys it uses.
			get { return ResourceManager.GetString("Registration_AcceptTC", resourceCulture); }
		}

		public static string Registration_AddressDetailsHeader
		{
			get { return ResourceManager.GetString("Registration_AddressDetailsHeader", resourceCulture); }
		}

		public static string Registration_CCNumber_Placeholder
		{
			get { return ResourceManager.GetString("Registration_CCNumber_Placeholder", resourceCulture); }
		}

		public static string registration_cct_and_c_link_label
		{
			// A lower-case key: lookup is case-sensitive by default, so the resx entry must match
			// this exact spelling.
			get { return ResourceManager.GetString("registration_cct_and_c_link_label", resourceCulture); }
		}

		public static string Registration_ChooseAddress
		{
			get { return ResourceManager.GetString("Registration_ChooseAddress", resourceCulture); }
		}

		public static string Registration_ChooseAddress_Title
		{
			get { return ResourceManager.GetString("Registration_ChooseAddress_Title", resourceCulture); }
		}

		public static string Registration_ConfirmEmail_Placeholder
		{
			get { return ResourceManager.GetString("Registration_ConfirmEmail_Placeholder", resourceCulture); }
		}

		public static string Registration_ConfirmPassword_Error_Message
		{
			// The error title and error message are separate keys, read independently of each
			// other.
			get { return ResourceManager.GetString("Registration_ConfirmPassword_Error_Message", resourceCulture); }
		}

		public static string Registration_ConfirmPassword_Error_Title
		{
			get { return ResourceManager.GetString("Registration_ConfirmPassword_Error_Title", resourceCulture); }
		}

		public static string Registration_ConfirmPassword_Placeholder
		{
			get { return ResourceManager.GetString("Registration_ConfirmPassword_Placeholder", resourceCulture); }
		}

		public static string Registration_ContactDetailsHeader
		{
			get { return ResourceManager.GetString("Registration_ContactDetailsHeader", resourceCulture); }
		}

		public static string Registration_Daynumber_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Daynumber_Placeholder", resourceCulture); }
		}

		public static string Registration_Email
		{
			get { return ResourceManager.GetString("Registration_Email", resourceCulture); }
		}

		public static string Registration_ErrorClubcard_Message
		{
			// Each field's error message is a separate key, so a message can change in one culture
			// without affecting the others.
			get { return ResourceManager.GetString("Registration_ErrorClubcard_Message", resourceCulture); }
		}

		public static string Registration_ErrorDayTime_Message
		{
			get { return ResourceManager.GetString("Registration_ErrorDayTime_Message", resourceCulture); }
		}

		public static string Registration_ErrorEmail_Message
		{
			get { return ResourceManager.GetString("Registration_ErrorEmail_Message", resourceCulture); }
		}

		public static string Registration_ErrorEvening_Message
		{
			get { return ResourceManager.GetString("Registration_ErrorEvening_Message", resourceCulture); }
		}

		public static string Registration_ErrorMobileNumber_Message
		{
			get { return ResourceManager.GetString("Registration_ErrorMobileNumber_Message", resourceCulture); }
		}

		public static string Registration_ErrorPasswordLength_Message
		{
			// Read as plain text; no length value is filled in here.
			get { return ResourceManager.GetString("Registration_ErrorPasswordLength_Message", resourceCulture); }
		}

		public static string Registration_ErrorPostcode_Message
		{
			get { return ResourceManager.GetString("Registration_ErrorPostcode_Message", resourceCulture); }
		}

		public static string Registration_Eveningnumber_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Eveningnumber_Placeholder", resourceCulture); }
		}

		public static string Registration_Firstname_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Firstname_Placeholder", resourceCulture); }
		}

		public static string Registration_Lastname_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Lastname_Placeholder", resourceCulture); }
		}

		public static string Registration_LoadingMessage
		{
			// Read at the moment it is needed, so it follows the culture set in Culture at that
			// time.
			get { return ResourceManager.GetString("Registration_LoadingMessage", resourceCulture); }
		}

		public static string Registration_MismatchEmail_Error
		{
			get { return ResourceManager.GetString("Registration_MismatchEmail_Error", resourceCulture); }
		}

		public static string Registration_Mobilenumber_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Mobilenumber_Placeholder", resourceCulture); }
		}

		public static string Registration_Nickname_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Nickname_Placeholder", resourceCulture); }
		}

		public static string Registration_NoCCButton_Title
		{
			get { return ResourceManager.GetString("Registration_NoCCButton_Title", resourceCulture); }
		}

		public static string Registration_Password_Rules1
		{
			// The password rules are six separate keys, numbered 1 to 6, each read on its own.
			get { return ResourceManager.GetString("Registration_Password_Rules1", resourceCulture); }
		}

		public static string Registration_Password_Rules2
		{
			get { return ResourceManager.GetString("Registration_Password_Rules2", resourceCulture); }
		}

		public static string Registration_Password_Rules3
		{
			get { return ResourceManager.GetString("Registration_Password_Rules3", resourceCulture); }
		}

		public static string Registration_Password_Rules4
		{
			get { return ResourceManager.GetString("Registration_Password_Rules4", resourceCulture); }
		}

		public static string Registration_Password_Rules5
		{
			get { return ResourceManager.GetString("Registration_Password_Rules5", resourceCulture); }
		}

		public static string Registration_Password_Rules6
		{
			// The last numbered rule; a caller that loops over the rules has to stop at this one.
			get { return ResourceManager.GetString("Registration_Password_Rules6", resourceCulture); }
		}

		public static string Registration_PasswordDetailsHeader
		{
			get { return ResourceManager.GetString("Registration_PasswordDetailsHeader", resourceCulture); }
		}

		public static string Registration_PersonalDetailsHeader
		{
			get { return ResourceManager.GetString("Registration_PersonalDetailsHeader", resourceCulture); }
		}

		public static string Registration_Please_enter
		{
			// Returned whole; any joining with other text is done by the caller.
			get { return ResourceManager.GetString("Registration_Please_enter", resourceCulture); }
		}

		public static string Registration_Postcode_Placeholder
		{
			get { return ResourceManager.GetString("Registration_Postcode_Placeholder", resourceCulture); }
		}

		public static string Registration_Privacy_Link_Label
		{
			get { return ResourceManager.GetString("Registration_Privacy_Link_Label", resourceCulture); }
		}

		public static string Registration_Requiredfield_Label
		{
			// Read through the same shared manager and culture as the other registration strings.
			get { return ResourceManager.GetString("Registration_Requiredfield_Label", resourceCulture); }
		}

		public static string Registration_ScanClucard
		{
			// The key's spelling is kept as it stands, because the resx entry is found by this
			// exact name.
			get { return ResourceManager.GetString("Registration_ScanClucard", resourceCulture); }
		}

		public static string Registration_TC_Link_Label
		{
			get { return ResourceManager.GetString("Registration_TC_Link_Label", resourceCulture); }
		}

		public static string Registration_Title
		{
			// Section headers and titles follow the same pattern: one key per property, with the
			// same name.
			get { return ResourceManager.GetString("Registration_Title", resourceCulture); }
		}

		public static string Registration_Your_Clubcard_Section
		{
			get { return ResourceManager.GetString("Registration_Your_Clubcard_Section", resourceCulture); }
		}

		public static string Registration_Your_Details_Section
		{
			get { return ResourceManager.GetString("Registration_Your_Details_Section", resourceCulture); }
		}

		public static string Signin_Title
		{
			// Read with the same Culture as the registration strings.
			get { return ResourceManager.GetString("Signin_Title", resourceCulture); }
		}

		public static string TESCOUI_ACCESSIBILITY_BACK
		{
			// The accessibility labels use all-capitals keys with a shared prefix; each must match
			// its resx entry exactly.
			get { return ResourceManager.GetString("TESCOUI_ACCESSIBILITY_BACK", resourceCulture); }
		}

		public static string TESCOUI_ACCESSIBILITY_CLOSE_MAIN_MENU
		{
			get { return ResourceManager.GetString("TESCOUI_ACCESSIBILITY_CLOSE_MAIN_MENU", resourceCulture); }
		}

		public static string TESCOUI_ACCESSIBILITY_CLOSE_VIEW
		{
			get { return ResourceManager.GetString("TESCOUI_ACCESSIBILITY_CLOSE_VIEW", resourceCulture); }
		}

		public static string TESCOUI_ACCESSIBILITY_OPEN_MAIN_MENU
		{
			// The last accessibility key; like every other property here, it returns null when the
			// key is missing from every culture's resources.
			get { return ResourceManager.GetString("TESCOUI_ACCESSIBILITY_OPEN_MAIN_MENU", resourceCulture); }
		}

		#endregion
	}
}
