/*
 * View callbacks that show the two gender selection prompts.
 */
namespace LorraVik.Core.ViewModels
{
	public interface IOtherGenderView
	{
		void ShowSelectYourGender();
		void ShowSelectInterestedGender();
	}
}
