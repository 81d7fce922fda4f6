/*
 * Tests the validated text fields on their own, without a screen. Each test builds a field, sets
 * its text and placeholder, calls ValidateField, and where it fails reads DefaultError for the
 * message the form would show.
 */
using System;
using Galtatia.iOS.UI;
using Xunit;

namespace Grocery.Tests
{
	/// <summary>
	/// The rules of the form fields that sign-in and registration check before anything is sent.
	/// </summary>
	public class ValidatedTextFieldTests
	{
		static T Field<T>(string text, string placeholder = "Field") where T : ValidatedTextField
		{
			// Activator picks the constructor that takes an IntPtr, so every T used here must
			// declare one.
			T field = (T)Activator.CreateInstance(typeof(T), IntPtr.Zero);
			field.Text = text;
			field.Placeholder = placeholder;
			return field;
		}

		[Fact]
		public void AnEmptyRequiredFieldIsRefusedWithItsName()
		{
			var field = Field<EmailValidatedTextField>("", "Email address");

			Assert.False(field.ValidateField());
			Assert.EndsWith("Email address", field.DefaultError);
		}

		[Fact]
		public void EachFieldKeepsToItsOwnFormat()
		{
			// Each format comes as a pair: a value the field accepts and a near miss it refuses.
			Assert.True(Field<EmailValidatedTextField>("jane.doe@example.com").ValidateField());
			Assert.False(Field<EmailValidatedTextField>("jane.doe@example").ValidateField());

			Assert.True(Field<PostcodeValidatedTextField>("SW1A 1AA").ValidateField());
			Assert.False(Field<PostcodeValidatedTextField>("12345").ValidateField());

			Assert.True(Field<MobilePhoneNumberValidatedTextField>("07700 900123").ValidateField());
			// A number that does not match the mobile pattern is refused by the mobile field, even
			// though it is a well-formed phone number.
			Assert.False(Field<MobilePhoneNumberValidatedTextField>("020 7946 0000").ValidateField());

			Assert.True(Field<ClubcardValidatedTextField>("634004123456789017").ValidateField());
			// A card number that is too short fails even though it has the right starting digits.
			Assert.False(Field<ClubcardValidatedTextField>("6340041234").ValidateField());
		}

		[Fact]
		public void AnOptionalPhoneNumberMayStayEmptyButNotBeWrong()
		{
			var empty = Field<PhoneNumberValidatedTextField>("");
			// CanBeEmpty only excuses empty text; "12" is still checked against the phone format
			// and fails.
			empty.CanBeEmpty = true;
			var wrong = Field<PhoneNumberValidatedTextField>("12");
			wrong.CanBeEmpty = true;

			Assert.True(empty.ValidateField());
			Assert.False(wrong.ValidateField());
			// A format failure reports the field's DefaultErrorMessage, unlike the empty-field
			// error that ends with the placeholder.
			Assert.Equal(wrong.DefaultErrorMessage, wrong.DefaultError);
		}

		[Fact]
		public void ALimitedFieldRefusesTextBeyondItsLength()
		{
			var field = Field<PasswordValidatedTextField>("Groceries1");
			// "Groceries1" has 10 characters, more than the limit of 6, so the length rule alone
			// refuses it.
			field.MaxLength = 6;

			Assert.False(field.ValidateField());
			Assert.Contains("too long", field.DefaultError);
		}
	}
}
