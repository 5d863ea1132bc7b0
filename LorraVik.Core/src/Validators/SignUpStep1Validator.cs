/*
 * Validates the first sign-up step. The email rules are the same as at sign-in, and the password
 * needs at least six characters.
 */
using FluentValidation;
using LorraVik.Core.Extensions;

namespace LorraVik.Core.Validators
{
	public class SignUpStep1Object
	{
		public string Email { get; set; }
		public string Password { get; set; }
	}

	public class SignUpStep1Validator : AbstractValidator<SignUpStep1Object>
	{
		public SignUpStep1Validator ()
		{
			RuleFor (x => x.Email).NotEmpty ().WithMessage ("Please enter your email.")
				.Must (x => x.IsValidEmail ()).WithMessage ("Please enter a valid email.");
			// "abc12" fails with the length message, while "abc123" passes.
			RuleFor (x => x.Password).NotEmpty ().WithMessage ("Please enter a password.")
				.MinimumLength (6).WithMessage ("Your password needs at least 6 characters.");
		}
	}
}
