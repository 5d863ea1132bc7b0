/*
 * Checks the app's rules that need no phone or server: the form validators, the email extension,
 * relative-time text and gift names. Each validator theory runs one row and compares only the
 * first error message. A valid result is mapped to null, so passing and failing rows share one
 * assertion.
 */
using System;
using LorraVik.Core;
using LorraVik.Core.Enums;
using LorraVik.Core.Extensions;
using LorraVik.Core.Validators;
using Xunit;

namespace LorraVik.Tests
{
	public class CoreRulesTests
	{
		/// <summary>
		/// The rows follow the rule order: an empty email is reported before its format is checked,
		/// and the password is only reached once the email passes.
		/// </summary>
		[Theory]
		[InlineData ("", "secret1", "Please enter your email.")]
		[InlineData ("anna@mail", "secret1", "Please enter a valid email.")]
		[InlineData ("anna@mail.com", "", "Please enter your password.")]
		[InlineData ("anna@mail.com", "secret1", null)]
		public void SignInValidatorReportsTheFirstBrokenRule (string email, string password, string error)
		{
			var result = new SignInValidator ().Validate (new SignInObject { Email = email, Password = password });
			// Only Errors[0] is compared, so this pins which rule is reported first when several
			// are broken, not the whole error list.
			Assert.Equal (error, result.IsValid ? null : result.Errors[0].ErrorMessage);
		}

		[Theory]
		[InlineData ("anna mail@x.com", "secret1", "Please enter a valid email.")]
		[InlineData ("anna@mail.com", "abc", "Your password needs at least 6 characters.")]
		[InlineData ("anna@mail.com", "secret1", null)]
		public void SignUpStep1ValidatorChecksEmailAndPassword (string email, string password, string error)
		{
			var result = new SignUpStep1Validator ().Validate (new SignUpStep1Object { Email = email, Password = password });
			Assert.Equal (error, result.IsValid ? null : result.Errors[0].ErrorMessage);
		}

		/// <summary>
		/// 17 and 81 sit just outside the range and 18 and 80 on its edges, which shows that both
		/// bounds are inclusive.
		/// </summary>
		[Theory]
		[InlineData ("", 25, "Please enter your name.")]
		[InlineData ("Anna", 17, "Please pick your age (18 to 80).")]
		[InlineData ("Anna", 81, "Please pick your age (18 to 80).")]
		[InlineData ("Anna", 18, null)]
		[InlineData ("Anna", 80, null)]
		public void SignUpStep2ValidatorKeepsAgeBetween18And80 (string name, int age, string error)
		{
			var result = new SignUpStep2Validator ().Validate (new SignUpStep2Object { FullName = name, Age = age });
			Assert.Equal (error, result.IsValid ? null : result.Errors[0].ErrorMessage);
		}

		/// <summary>
		/// The null row calls the extension on a null string and expects false rather than an
		/// exception.
		/// </summary>
		[Theory]
		[InlineData ("anna@mail.com", true)]
		[InlineData ("anna@@mail.com", false)]
		[InlineData ("anna.mail.com", false)]
		[InlineData (null, false)]
		public void IsValidEmailNeedsOneAtAndADottedDomain (string email, bool valid)
		{
			Assert.Equal (valid, email.IsValidEmail ());
		}

		[Fact]
		public void CaculateTimeCountsBackFromNow ()
		{
			// Every offset comes from one captured now. The expected strings show that partial
			// units are dropped: 90 seconds gives 1 min, 5.5 hours gives 5 hours and 2.2 days
			// gives 2 days.
			var now = DateTime.Now;
			Assert.Equal ("just now", CaculateTime.CaculateTimeDateTimeToString (now.AddSeconds (-10)));
			Assert.Equal ("1 min ago", CaculateTime.CaculateTimeDateTimeToString (now.AddSeconds (-90)));
			Assert.Equal ("5 hours ago", CaculateTime.CaculateTimeDateTimeToString (now.AddHours (-5.5)));
			Assert.Equal ("2 days ago", CaculateTime.CaculateTimeDateTimeToString (now.AddDays (-2.2)));
			// A date far in the past is shown as a calendar date instead of a relative count.
			Assert.Equal ("Jan 5, 2020", CaculateTime.CaculateTimeDateTimeToString (new DateTime (2020, 1, 5, 0, 0, 0, DateTimeKind.Local)));
		}

		[Fact]
		public void GiftNamesComeFromOneTable ()
		{
			Assert.Equal ("Soup Dumpling", GiftType.SoupDumpling.GetNameGiftType ());
			// GiftType.None still yields a gift name, and the view model's GiftName matches the
			// extension's text.
			Assert.Equal ("Matcha Roll", GiftType.None.GetNameGiftType ());
			Assert.Equal ("Baller Brick", new LorraVik.Core.ViewModels.Items.GiftItemViewModel (GiftType.BallerBrick).GiftName);
		}
	}
}
