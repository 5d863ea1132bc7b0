/*
 * Loads the current user's profile into bindable fields, lets the user edit it and upload photos
 * into avatar slots, then saves everything back through the API. Init fills the picker lists
 * before GetData pulls the profile, pads the avatars to six slots and copies each field across.
 * Setting Religion, AnimeFan or YourGender also updates the matching display string. Save collects
 * the avatars that have a URL and the favorite strings, then calls UpdateProfile. On success it
 * shows a popup through View and closes. GoBack asks whether to save before leaving.
 */
using LorraVik.Core.Enums;
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using LorraVik.Core.View.ViewModels.Items;
using LorraVik.Core.ViewModels.Items;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorraVik.Core.ViewModels
{
	public class MyProfileViewModel : BaseViewModel
	{
		IImageService mImageService;

		public MyProfileViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService):base(platformService, progressDialogService,messageboxService, cachingService, apiService)
		{
			// The image service is resolved from the container here rather than passed in.
			// AddASelfie needs it for the camera and the photo library.
			mImageService  = Mvx.Resolve<IImageService>();
		}
        /// <summary>
        /// Save calls ShowPopup on this after a successful update, so it must be assigned before
        /// saving.
        /// </summary>
        public IMyProfileView View{ get; set;}
		ObservableCollection<AvatarItemViewModel> mAvatars = new ObservableCollection<AvatarItemViewModel>();
		public ObservableCollection<AvatarItemViewModel> Avatars
		{
			get { return mAvatars; }
			set
			{
				mAvatars = value;
				RaisePropertyChanged("Avatars");
			}
		}

		string mFullName;
		public string FullName
		{
			get { return mFullName; }
			set
			{
				mFullName = value;
				RaisePropertyChanged("FullName");
			}
		}

        bool mEnableFullName;
        /// <summary>
        /// This starts false and only EditFullNameCommand sets it. Nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool EnableFullName
        {
            get { return mEnableFullName; }
            set
            {
                mEnableFullName = value;
                RaisePropertyChanged("EnableFullName");
            }
        }

		int mAge;
		public int Age
		{
			get { return mAge; }
			set
			{
                mAge = value;
                RaisePropertyChanged("Age");   
			}
		}

		bool mEnableAge;
		public bool EnableAge
		{
			get { return mEnableAge; }
			set
			{
				mEnableAge = value;
				RaisePropertyChanged("EnableAge");
			}
		}

		string mTellPeopleAbout = string.Empty;
		public string TellPeopleAbout 
		{
			get {return mTellPeopleAbout; }
			set
			{
				mTellPeopleAbout = value;
				RaisePropertyChanged("TellPeopleAbout"); 
			}
		}

		string mRecordUrl = string.Empty;
		public string RecordUrl 
		{
			get {return mRecordUrl; }
			set
			{
				mRecordUrl = value;
				RaisePropertyChanged("RecordUrl"); 
			}
		}

		ObservableCollection<ItemStringViewModel> mFavoriteAnimes = new ObservableCollection<ItemStringViewModel>();
		public ObservableCollection<ItemStringViewModel> FavoriteAnimes 
		{
			get {return mFavoriteAnimes; }
			set
			{
				mFavoriteAnimes = value;
				RaisePropertyChanged("FavoriteAnimes"); 
			}
		}

		ObservableCollection<ItemStringViewModel> mFavoriteCharacters = new ObservableCollection<ItemStringViewModel>();
		public ObservableCollection<ItemStringViewModel> FavoriteCharacters 
		{
			get {return mFavoriteCharacters; }
			set
			{
				mFavoriteCharacters = value;
				RaisePropertyChanged("FavoriteCharacters"); 
			}
		}


		string mYourRace = string.Empty;
		public string YourRace 
		{
			get {return mYourRace; }
			set
			{
				mYourRace = value;
				RaisePropertyChanged("YourRace"); 
			}
		}


		List<Religion> mReligions = new List<Religion>();
		public List<Religion> Religions 
		{
			get {return mReligions; }
			set
			{
				mReligions = value;
				RaisePropertyChanged("Religions"); 
			}
		}

		Religion mReligion;
		public Religion Religion 
		{
			get {return mReligion; }
			set
			{
                mReligion = value;
                // Religion.None shows as an empty string rather than its enum name. Any other
                // value shows its ToString name.
                ReligionStr = mReligion == Religion.None? string.Empty: mReligion.ToString();
                RaisePropertyChanged("Religion");
			}
		}

		string mReligionStr;
		public string ReligionStr 
		{
			get {return mReligionStr; }
			set
			{
                mReligionStr = value;
                RaisePropertyChanged("ReligionStr");
			}
		}

		AnimeFan mAnimeFan;
		public AnimeFan AnimeFan 
		{
			get {return mAnimeFan; }
			set
			{
				mAnimeFan = value;
                AnimeFanStr = mAnimeFan == AnimeFan.None ? string.Empty : mAnimeFan.ToString();
				RaisePropertyChanged("AnimeFan"); 
			}
		}

		List<AnimeFan> mAnimeFans;
		public List<AnimeFan> AnimeFans 
		{
			get {return mAnimeFans; }
			set
			{
				mAnimeFans = value;
				RaisePropertyChanged("AnimeFans"); 
			}
		}

		string mAnimeFanStr;
		public string AnimeFanStr 
		{
			get {return mAnimeFanStr; }
			set
			{
				mAnimeFanStr = value;
				RaisePropertyChanged("AnimeFanStr");
			}
		}

		string mFavoriteAnimeSong = string.Empty;
		public string FavoriteAnimeSong 
		{
			get {return mFavoriteAnimeSong; }
			set
			{
				mFavoriteAnimeSong = value;
				RaisePropertyChanged("FavoriteAnimeSong"); 
			}
		}

		string mHomeTown = string.Empty;
		public string HomeTown 
		{
			get {return mHomeTown; }
			set
			{
				mHomeTown = value;
				RaisePropertyChanged("HomeTown"); 
			}
		}

		Gender mYourGender;
		public Gender YourGender 
		{
			get {return mYourGender; }
			set
			{
				mYourGender = value;
				// Unlike Religion and AnimeFan, there is no None case here, so every gender shows
				// its enum name.
				GenderStr = mYourGender.ToString();
				RaisePropertyChanged("YourGender"); 
			}
		}

		string mGenderStr;
		public string GenderStr 
		{
			get {return mGenderStr; }
			set
			{
				mGenderStr = value;
                RaisePropertyChanged("GenderStr");
			}
		}

        bool mEnableGender;
        public bool EnableGender
        {
            get { return mEnableGender; }
            set
            {
                mEnableGender = value;
                RaisePropertyChanged("EnableGender");
            }
        }

		List<Gender> mGenders = new List<Gender>();
		public List<Gender> Genders 
		{
			get {return mGenders; }
			set
			{
				mGenders = value;
				RaisePropertyChanged("Genders"); 
			}
		}

		public async void Init()
		{
            // Religions and AnimeFans list every declared enum value, including None. Genders is
            // limited to three fixed values.
            Religions = Enum.GetValues(typeof(Religion)).Cast<Religion>().ToList();
            AnimeFans = Enum.GetValues(typeof(AnimeFan)).Cast<AnimeFan>().ToList();
			Genders = new List<Gender>() { Gender.Male , Gender.Female , Gender.Other };
			await GetData();
		}

		MvxCommand mSaveCommand;
		public MvxCommand SaveCommand
		{
			get
			{
				if (mSaveCommand == null)
					mSaveCommand = new MvxCommand(Save);
				return mSaveCommand;
			}
		}

        async void Save()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog ("");
			var avatars = new List<AvatarModel>();
			// Only slots whose Avatar has a non-empty Url are sent, so the empty padding slots are
			// dropped. For example, six slots with two uploaded photos send two AvatarModels.
			avatars = Avatars.Where (x => x.Avatar != null && !string.IsNullOrEmpty (x.Avatar.Url)).Select(x=>x.Avatar).ToList();
			var favoriteAnimes = new List<string> ();
			// Favorite rows are sent with whatever Value they hold, including rows added through
			// the Add commands and never filled in.
			foreach (var item in FavoriteAnimes) 
			{
				favoriteAnimes.Add (item.Value);
			}
			var favoriteCharacters = new List<string> ();
			foreach (var item in FavoriteCharacters) 
			{
				favoriteCharacters.Add (item.Value);
			}
            // The gender, religion and anime-fan enums are sent as their integer values.
            var response = await mApiService.UpdateProfile(FullName, Age, (int)YourGender, TellPeopleAbout, RecordUrl, favoriteAnimes, favoriteCharacters, YourRace, (int)Religion, (int)AnimeFan, FavoriteAnimeSong, HomeTown,avatars.ToList());
			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();
            // On a false response the dialogs are hidden and the screen stays open with the edits
            // kept. No message is shown.
            if (response)
			{
                View.ShowPopup("", "Nicely done! You saved your profile.", Enums.PopupType.SaveProfile, "Got It");
				Close(this);
			}
		}

		MvxCommand mMoreSettingsCommand;
		public MvxCommand MoreSettingsCommand
		{
			get
			{
				if (mMoreSettingsCommand == null)
					mMoreSettingsCommand = new MvxCommand(MoreSettings);
				return mMoreSettingsCommand;
			}
		}

		void MoreSettings()
		{
			ShowViewModel<SettingsViewModel>();
		}

		MvxCommand mAddAnotherFavoriteAnimeCommand;
		public MvxCommand AddAnotherFavoriteAnimeCommand
		{
			get
			{
				if (mAddAnotherFavoriteAnimeCommand == null)
					mAddAnotherFavoriteAnimeCommand = new MvxCommand(AddAnotherFavoriteAnime);
				return mAddAnotherFavoriteAnimeCommand;
			}
		}

		void AddAnotherFavoriteAnime()
		{
			FavoriteAnimes.Add (new ItemStringViewModel ());
		}

		MvxCommand mAddAnotherFavoriteCharacterCommand;
		public MvxCommand AddAnotherFavoriteCharacterCommand
		{
			get
			{
				if (mAddAnotherFavoriteCharacterCommand == null)
					mAddAnotherFavoriteCharacterCommand = new MvxCommand(AddAnotherFavoriteCharacter);
				return mAddAnotherFavoriteCharacterCommand;
			}
		}

		void AddAnotherFavoriteCharacter()
		{
			FavoriteCharacters.Add (new ItemStringViewModel ());
		}

		MvxCommand<AvatarItemViewModel> mAddASelfieCommand;
		public MvxCommand<AvatarItemViewModel> AddASelfieCommand
		{
			get
			{
				if (mAddASelfieCommand == null)
					mAddASelfieCommand = new MvxCommand<AvatarItemViewModel>(AddASelfie);
				return mAddASelfieCommand;
			}
		}

		async void AddASelfie(AvatarItemViewModel item)
		{
			var selectCamera = await mMessageBoxService.ShowTwoOptions ("Add a Selfie", "", "Choose from Camera Roll", "Take a pic");
			// A true result from the two-option dialog takes a new picture, and any other result
			// opens the library. A null photo, for example from a cancelled picker, skips the
			// upload.
			var photo = selectCamera == true ? await mImageService.TakePicture () : await mImageService.SelectFromLibrary ();
			if (photo != null) 
			{
				mProgressDialogService.ShowProgressDialog ("");
				mPlatformService.ShowNetworkIndicator ();
				var result = await mApiService.Uploadfile (photo);
				mProgressDialogService.HideProgressDialog ();
				mPlatformService.HideNetworkIndicator ();
				// If the upload returns null, the slot keeps its previous avatar. Otherwise the
				// returned FileName becomes the slot's Url, and Save later sends it.
				if (result != null) {
					item.Avatar = new AvatarModel () { Url = result.FileName };
				}
			}
		}

		MvxCommand mEditFullNameCommand;
		public MvxCommand EditFullNameCommand
		{
			get
			{
				if (mEditFullNameCommand == null)
					mEditFullNameCommand = new MvxCommand(EditFullName);
				return mEditFullNameCommand;
			}
		}

		void EditFullName()
		{
			EnableFullName = true;
		}

		MvxCommand mEditAgeCommand;
		public MvxCommand EditAgeCommand
		{
			get
			{
				if (mEditAgeCommand == null)
					mEditAgeCommand = new MvxCommand(EditAge);
				return mEditAgeCommand;
			}
		}

		void EditAge()
		{
			EnableAge = true;
		}

		MvxCommand mEditGenderCommand;
		public MvxCommand EditGenderCommand
		{
			get
			{
				if (mEditGenderCommand == null)
					mEditGenderCommand = new MvxCommand(EditGender);
				return mEditGenderCommand;
			}
		}

		void EditGender()
		{
			EnableGender = true;
		}

		MvxCommand<AvatarItemViewModel> mRemoveAvatarCommand;
		public MvxCommand<AvatarItemViewModel> RemoveAvatarCommand
		{
			get
			{
				if (mRemoveAvatarCommand == null)
					mRemoveAvatarCommand = new MvxCommand<AvatarItemViewModel>(RemoveAvatar);
				return mRemoveAvatarCommand;
			}
		}

		void RemoveAvatar(AvatarItemViewModel item)
		{

		}

		/// <summary>
		/// Adds to Avatars, FavoriteAnimes and FavoriteCharacters without clearing them first. Init
		/// calls it once after the picker lists are filled.
		/// </summary>
		public async Task GetData()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog ("");
			var data = await mApiService.GetProfile();
			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();
			if (data != null) 
			{
				foreach (var item in data.Avatars) 
				{
					Avatars.Add (new AvatarItemViewModel (this, item));
				}
				// Pads to exactly six slots. For example, two returned avatars get four empty
				// slots added. With six or more returned, none are added and all are kept.
				if (Avatars.Count < 6) 
				{
					for (var i = Avatars.Count; i < 6; ++i) 
					{
						Avatars.Add (new AvatarItemViewModel(this));
					}
				}
				FullName = data.FullName;
				Age = data.Age;
				TellPeopleAbout = data.Introduction;
				FavoriteAnimeSong = data.FavoriteAnimeSong;
				// These setters also fill GenderStr, ReligionStr and AnimeFanStr.
				YourGender = data.Gender;
				Religion = data.Religion;
				AnimeFan = data.TypeOfAnimeFan;
				YourRace = data.Race;
				HomeTown = data.Hometown;
				foreach (var item in data.FavoriteAnimes) 
				{
					FavoriteAnimes.Add (new ItemStringViewModel () { Value = item });
				}
				foreach (var item in data.FavoriteCharacters) 
				{
					FavoriteCharacters.Add (new ItemStringViewModel () { Value = item });
				}
			}
		}

		/// <summary>
		/// Back navigation always prompts first. "No" runs the base GoBack. "Yes" runs Save, which
		/// closes the screen only if the update succeeds.
		/// </summary>
		protected override void GoBack()
		{
            mMessageBoxService.ShowCustomTwoOption("Do you want to save any changes you made to your profile?", "No, don't save", "Yes, save", () =>
            {
                base.GoBack();
            }, () =>
			{
                SaveCommand.Execute();
			});
		}
	}
}
