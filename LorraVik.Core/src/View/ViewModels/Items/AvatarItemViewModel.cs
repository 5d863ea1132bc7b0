/*
 * Holds one profile photo slot for MyProfileViewModel, either an existing AvatarModel or an empty
 * slot, and exposes bindable flags, a display URL and a delete command. Setting Avatar recomputes
 * HasAvatar from its Url, and setting HasAvatar to true fills AvatarUrl from Avatar.Url, so Avatar
 * must be set before HasAvatar is set true.
 */
using LorraVik.Core.Extensions;
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace LorraVik.Core.View.ViewModels.Items
{
	public class AvatarItemViewModel : LorraVik.Core.ViewModels.Items.BaseItemViewModel
	{
		public AvatarItemViewModel (MyProfileViewModel parent, AvatarModel avatar)
		{
			ParentVM = parent;
			Avatar = avatar;
			IsMainPic = Avatar.IsMain;
			// The Avatar setter has already derived HasAvatar by this point, so setting it true
			// again computes AvatarUrl a second time.
			HasAvatar = true;
		}

		public AvatarItemViewModel (MyProfileViewModel parent)
		{
			ParentVM = parent;
			HasAvatar = false;
		}

		public MyProfileViewModel ParentVM { get; set; }

		private bool mIsMainPic;
		public bool IsMainPic 
		{
			get { return mIsMainPic; }
			set 
			{
				mIsMainPic = value;
				RaisePropertyChanged("IsMainPic");
			}
		}
	
		private AvatarModel mAvatar;
		public AvatarModel Avatar
		{
			get { return mAvatar; }
			set 
			{
				mAvatar = value;
				HasAvatar = !string.IsNullOrEmpty (mAvatar.Url);
				RaisePropertyChanged("Avatar");
			}
		}

		private bool mHasAvatar;
		public bool HasAvatar
		{
			get { return mHasAvatar; }
			set 
			{ 
				mHasAvatar = value;
				if (mHasAvatar)
				{
					AvatarUrl = Avatar.Url.GetAvatarFromFile(); 
				}
				RaisePropertyChanged("HasAvatar");
			}
		}

		private string mAvatarUrl;
		public string AvatarUrl
		{
			get { return mAvatarUrl; }
			set 
			{ 
				mAvatarUrl = value;
				RaisePropertyChanged("AvatarUrl");
			}
		}

		private MvxCommand mDeleteCommand;
		public MvxCommand DeleteCommand
		{
			get
			{
				if (mDeleteCommand == null)
				{
					mDeleteCommand = new MvxCommand(Delete);
				}
				return mDeleteCommand;
			}
		}

		private void Delete()
		{
			Mvx.Resolve<IMessageboxService>().ShowCustomTwoOption("Do you want remove this image?", "No", "Yes", () =>
				{

				}, () => 
				{
					// The flag is cleared first so the HasAvatar setter does not read Avatar.Url.
					// Id and Url are then changed on the model in place rather than through the
					// Avatar setter, so no Avatar change notification is raised.
					HasAvatar = false;
					AvatarUrl = string.Empty;
					Avatar.Id = string.Empty;
					Avatar.Url = string.Empty;
				});
		}


	}
}
