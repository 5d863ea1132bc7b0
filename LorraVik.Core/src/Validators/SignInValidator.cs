using FluentValidation;
using LorraVik.Core.Extensions;

namespace LorraVik.Core.Validators
{
	public class SignInObject
	{
		public string Email { get; set; }
		public string Password { get; set; }
	}

	/// <summary>
	/// Rules run in order and the screen shows only the first error.
	/// </summary>
	public class SignInValidator : AbstractValidator<SignInObject>
	{
		public SignInValidator ()
		{
			RuleFor (x => x.Email).NotEmpty ().WithMessage ("Please enter your email.")
				.Must (x => x.IsValidEmail ()).WithMessage ("Please enter a valid email.");
			RuleFor (x => x.Password).NotEmpty ().WithMessage ("Please enter your password.");
		}
	}
}
