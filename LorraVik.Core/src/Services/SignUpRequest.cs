using LorraVik.Core.Enums;

namespace LorraVik.Core.Services
{
	/// <summary>
	/// The sign-up answers gathered over the landing, other-gender and step 1 screens, held by
	/// ICachingService until step 2 sends them.
	/// </summary>
	public class SignUpRequest
	{
		public string Email { get; set; }
		public string Password { get; set; }
		public string AvatarUrl { get; set; }
		public Gender Gender { get; set; }
		public Gender InterestedInGender { get; set; }
	}
}
