/*
 * Validates the name and age entered on the second sign-up step.
 */
using FluentValidation;

namespace LorraVik.Core.Validators
{
	public class SignUpStep2Object
	{
		public string FullName { get; set; }
		public int Age { get; set; }
	}

	public class SignUpStep2Validator : AbstractValidator<SignUpStep2Object>
	{
		public SignUpStep2Validator ()
		{
			RuleFor (x => x.FullName).NotEmpty ().WithMessage ("Please enter your name.");
			// Both ends are allowed: 18 and 80 pass, 17 and 81 fail, and an unset age of 0 fails.
			RuleFor (x => x.Age).InclusiveBetween (18, 80).WithMessage ("Please pick your age (18 to 80).");
		}
	}
}
