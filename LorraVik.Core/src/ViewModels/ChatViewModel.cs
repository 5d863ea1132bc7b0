/*
 * Drives a one-to-one chat screen between the cached signed-in user (SenderId) and the character
 * whose id is passed to Init (ReceiverId). Init waits for the platform view to attach, loads the
 * receiver's profile and latest messages through the API service, then asks the view to open a
 * socket. Outgoing text and image messages are added to Messages first, then serialized to JSON
 * and sent through the view. Incoming socket payloads arrive through NewMessage, and
 * GetMoreMessages prepends older history. The menu offers Block or UnBlock depending on CanBlock,
 * and Destroy disconnects the socket.
 */
using LorraVik.Core.Models;
using LorraVik.Core.Services;
using LorraVik.Core.ViewModels.Items;
using LorraVik.Core.Messengers;
using LorraVik.Core.Enums;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorraVik.Core.ViewModels
{
	public class ChatViewModel : BaseViewModel
	{
		private IImageService mImageService;
		/// <summary>
		/// Stops GetMoreMessages from starting a second request while one is in flight.
		/// </summary>
		private bool mIsLoading;
		/// <summary>
		/// Cleared once a lazy load returns nothing, after which GetMoreMessages no longer calls
		/// the API.
		/// </summary>
		private bool mHasLoadMore = true;
		private string mReceiverId;
		private string mSenderId;
		private string mFullName;
		private string mTextMessage;
		private ObservableCollection<MessageItemViewModel> mMessages = new ObservableCollection<MessageItemViewModel>();
		private CharacterModel mCharacterProfile;
		private bool mIsBlocked;
		/// <summary>
		/// False when the receiver's block list contains the local user id; ShowMenu then offers
		/// UnBlock instead of Block.
		/// </summary>
		private bool mCanBlock = true;


		public ChatViewModel(IPlatformService platformService, IProgressDialogService progressDialogService, 
		                     IMessageboxService messageboxService, ICachingService cachingService, IAPIService apiService) :
		base(platformService, progressDialogService, messageboxService, cachingService, apiService)
		{
			mImageService = Mvx.Resolve<IImageService>();

		}

		public string ReceiverId
		{
			get
			{
				return this.mReceiverId;
			}
			set
			{
				mReceiverId = value;
				RaisePropertyChanged("ReceiverId");
			}
		}

		public string SenderId
		{
			get
			{
				return this.mSenderId;
			}
			set
			{
				mSenderId = value;
				RaisePropertyChanged("SenderId");
			}
		}

		public string FullName
		{
			get
			{
				return this.mFullName;
			}
			set
			{
				mFullName = value;
				RaisePropertyChanged("FullName");
			}
		}

		/// <summary>
		/// Set by the platform view; Init polls until it is non-null, and the send, scroll and
		/// socket calls here expect it to be set.
		/// </summary>
		public IChatView View
		{
			get;
			set;
		}

		public string TextMessage
		{
			get
			{
				return this.mTextMessage;
			}
			set
			{
				// A newline from the input box acts as Enter: the text stored so far is sent and
				// the new value is not stored. For example, with "hi" stored and "hi\n" arriving,
				// SendMessage sends "hi", and its own reset leaves mTextMessage empty.
				if (value.Contains("\n"))
				{
					// Send message
					SendMessageCommand.Execute();
				}
				else 
				{
					mTextMessage = value;
				}
				RaisePropertyChanged("TextMessage");
			}
		}

		public ObservableCollection<MessageItemViewModel> Messages
		{
			get
			{
				return this.mMessages;
			}
			set
			{
				this.mMessages = value;
				RaisePropertyChanged("Messages");
			}
		}

		public CharacterModel CharacterProfile
		{
			get
			{
				return this.mCharacterProfile;
			}
			set
			{
				this.mCharacterProfile = value;
				RaisePropertyChanged("CharacterProfile");
			}
		}

		public bool IsBlocked
		{
			get
			{
				return this.mIsBlocked;
			}
			set
			{
				this.mIsBlocked = value;
				RaisePropertyChanged("IsBlocked");
			}
		}

		public bool CanBlock
		{
			get
			{
				return this.mCanBlock;
			}
			set
			{
				this.mCanBlock = value;
				RaisePropertyChanged("CanBlock");
			}
		}

		/// <summary>
		/// Takes the other party's id as the navigation parameter; the sender id and name come from
		/// the cached user profile.
		/// </summary>
		public async void Init(string receiverid)
		{
			ReceiverId = receiverid;
			SenderId = mCachingService.UserProfile.UserId;
			FullName = mCachingService.UserProfile.FullName;

			// Polls every 200 ms until the view attaches, because GetData scrolls the view and the
			// socket is opened through it.
			while (View == null)
			{
				await Task.Delay(200);
			}

			await GetData();

			// Stored user data from settings, or null when absent, is sent with the connect
			// payload.
			var userData = CrossSettings.Current.GetValueOrDefault<string>("UserData", null);

			// Connect Socket
			View.ConnectSocket(AppConstants.ChatServerUrl, JsonConvert.SerializeObject(new{
				UserData = userData,
				SenderId = SenderId,
				FullName = FullName
			}));
		}

		private MvxCommand mGotoProfileCommand;
		public MvxCommand GotoProfileCommand
		{
			get
			{
				return mGotoProfileCommand ?? (mGotoProfileCommand = new MvxCommand(GotoProfile));
			}
		}

		private void GotoProfile()
		{
			ShowViewModel<UserProfileViewModel>(new
			{
				characterid = ReceiverId
			});
		}

		private MvxCommand mAddCommand;
		public MvxCommand AddCommand
		{
			get
			{
				return mAddCommand ?? (mAddCommand = new MvxCommand(Add));
			}
		}

		private async void Add()
		{
			// The result 2 means camera and 1 means library; any other result leaves imagebyte
			// null and nothing further happens.
			var option = await mMessageBoxService.ShowThreeOptions("Add a photo", "", "Cancel", "Camera Roll", "Take a pic");
			byte[] imagebyte = null;

			switch (option)
			{
				case 2:
					imagebyte = await mImageService.TakePicture();
					break;
				case 1:
					imagebyte = await mImageService.SelectFromLibrary();
					break;
				default:
					break;
			}

			if (imagebyte != null)
			{
				// The image message is shown right away from the local bytes, before upload. The
				// socket payload then carries the uploaded file name as Text rather than the
				// bytes. If the upload returns null, the local item stays in the list but nothing
				// is sent.
				var message = new MessageModel{
					SenderId = SenderId,
					ReceiverId = ReceiverId,
					IsImage = true
				};

				// Add this message to list first
				Messages.Add(new MessageItemViewModel(SenderId){ Message = message,  ImageByte = imagebyte});

				View.ScrollToBottom();

				mProgressDialogService.ShowProgressDialog("");
				mPlatformService.ShowNetworkIndicator();

				// Send image to server api
				var uploadResponse = await  mApiService.Uploadfile(imagebyte);

				mProgressDialogService.HideProgressDialog();
				mPlatformService.HideNetworkIndicator();

				// And send this message to socket
				if (uploadResponse != null)
				{
					View.SendMessage(JsonConvert.SerializeObject(new
					{
						SenderId = SenderId,
						ReceiverId = ReceiverId,
						Text = uploadResponse.FileName,
						IsImage = true
					}));

					TextMessage = string.Empty;
				}

			}
		}

		private MvxCommand mSendMessageCommand;
		public MvxCommand SendMessageCommand
		{
			get
			{
				return mSendMessageCommand ?? (mSendMessageCommand = new MvxCommand(SendMessage));
			}
		}

		private void SendMessage()
		{
			// Null or empty text is ignored, so a blank send does nothing.
			if (!string.IsNullOrEmpty(TextMessage))
			{
				// Add this message to list first
				var message = new MessageModel{
					SenderId = SenderId,
					ReceiverId = ReceiverId,
					IsImage = false,
					Text = TextMessage
				};

				Messages.Add(new MessageItemViewModel(SenderId){ Message = message});

				View.ScrollToBottom();

				// TextMessage is read here before it is cleared below, so the reset must stay
				// after this call.
				View.SendMessage(JsonConvert.SerializeObject(new{
					SenderId = SenderId,
					ReceiverId = ReceiverId,
					Text = TextMessage,
					IsImage = false 
				})); // IsImage = false

				TextMessage = string.Empty;
			}
		}

		private MvxCommand mShowMenuCommand;
		public MvxCommand ShowMenuCommand
		{
			get
			{
				return mShowMenuCommand ?? (mShowMenuCommand = new MvxCommand(ShowMenu));
			}
		}

		/// <summary>
		/// The first option always reports; the second option's label and action follow CanBlock.
		/// </summary>
		private void ShowMenu()
		{
			// Show
			if (CanBlock)
			{
				View.ShowFeatureOption("Make a Report", "Block", 
			                       () =>
			                       {
				                       MakeAReportCommand.Execute();
									}, 
			                       () =>
			                       {
				                       BlockUserCommand.Execute();
			                       }
				                      );
			}
			else
			{
				View.ShowFeatureOption("Make a Report", "UnBlock", 
			                       () =>
			                       {
				                       MakeAReportCommand.Execute();
				                   }, 
			                       () =>
				                   {
					                   UnBlockUserCommand.Execute();
					               }
				                      );
			}

		}

		private MvxCommand mMakeAReportCommand;
		public MvxCommand MakeAReportCommand
		{
			get
			{
				return mMakeAReportCommand ?? (mMakeAReportCommand = new MvxCommand(MakeAReport));
			}
		}

		private void MakeAReport()
		{
			// Opens an email composer with only the recipient filled in.
			mPlatformService.SendEmail("", "", "support@mail.example", "");
		}

		private MvxCommand mBlockUserCommand;
		public MvxCommand BlockUserCommand
		{
			get
			{
				return mBlockUserCommand ?? (mBlockUserCommand = new MvxCommand(BlockUser));
			}
		}

		/// <summary>
		/// On success, publishes a RefreshData action aimed at MyMatchesViewModel so that screen
		/// reloads, then closes this chat. On failure, the chat stays open with no message.
		/// </summary>
		private async void BlockUser()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog("");

			var success = await mApiService.BlockUser(ReceiverId);

			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();

			if (success)
			{
				var messenger = new ViewModelAction
				{
					ActionType = ViewModelActionType.RefreshData,
					Data = true,
					ViewModelType = typeof(MyMatchesViewModel)
				};

				var message = new ViewModelActionMessage(this, messenger);

				Mvx.Resolve<IMvxMessenger>().Publish(message);

				Close(this);
			}
		}


		private MvxCommand mUnBlockUserCommand;
		public MvxCommand UnBlockUserCommand
		{
			get
			{
				return mUnBlockUserCommand ?? (mUnBlockUserCommand = new MvxCommand(UnBlockUser));
			}
		}

		/// <summary>
		/// Mirrors BlockUser: on success, MyMatchesViewModel is told to refresh and the chat
		/// closes.
		/// </summary>
		private async void UnBlockUser()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog("");

			var success = await mApiService.UnBlockUser(ReceiverId);

			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();

			if (success)
			{
				var messenger = new ViewModelAction
				{
					ActionType = ViewModelActionType.RefreshData,
					Data = true,
					ViewModelType = typeof(MyMatchesViewModel)
				};

				var message = new ViewModelActionMessage(this, messenger);

				Mvx.Resolve<IMvxMessenger>().Publish(message);

				Close(this);
			}
		}

		// Socket
		public void NewMessage(object messagedata)
		{
			// The socket payload's string form is parsed as a MessageModel JSON object.
			var message = JsonConvert.DeserializeObject<MessageModel>(messagedata.ToString());

			if (message != null)
			{
				// Only messages sent by the receiver to the local user are shown; messages for any
				// other pair are dropped.
				if (message.ReceiverId == SenderId && message.SenderId == ReceiverId)
				{
					// The bound collection and view are changed on the main thread, since this
					// handler is called from the socket side.
					InvokeOnMainThread(()=>
					{
						Messages.Add(new MessageItemViewModel(SenderId){ Message = message });
						View.ScrollToBottom();
					});
				}
			}

		}

		private async Task GetData()
		{
			mPlatformService.ShowNetworkIndicator();
			mProgressDialogService.ShowProgressDialog("");

			var profileResponse = await mApiService.GetUser(ReceiverId);

			mPlatformService.HideNetworkIndicator();
			mProgressDialogService.HideProgressDialog();

			if (profileResponse != null)
			{
				CharacterProfile = profileResponse;

				// Any block on the profile sets IsBlocked, and CanBlock turns false only when the
				// local user is among the blockers. For example, Blocks = [SenderId] gives
				// IsBlocked true and CanBlock false, so the menu shows UnBlock. A null or empty
				// list leaves both defaults.
				if (CharacterProfile.Blocks != null && CharacterProfile.Blocks.Any())
				{
					IsBlocked = true;
					CanBlock = !CharacterProfile.Blocks.Contains(SenderId);
				}

				// History loads only after the profile has loaded; a null profile leaves the list
				// empty.
				var messagesResponse  = await mApiService.LoadLastestMessages(SenderId, ReceiverId);

				if (messagesResponse != null && messagesResponse.Count > 0)
				{
					foreach (var item in messagesResponse)
					{
						Messages.Add(new MessageItemViewModel(SenderId){Message = item});
					}
				}

				// Scroll to bottom
				if (mPlatformService.OS == OS.Android)
				{
					await Task.Delay(500);
				}

				View.ScrollToBottom();
			}

		}

		public async Task GetMoreMessages()
		{
			// Paging needs at least one message for its id, no earlier empty page, and no request
			// in flight.
			if (Messages.Count > 0 && mHasLoadMore && !mIsLoading)
			{
				mIsLoading = true;

				// First item by last mesage id
				var response  = await mApiService.LazyLoadingMessages(SenderId, ReceiverId, Messages[0].Message.Id);

				// Older messages are fetched by the current first item's id and inserted at
				// 0..n-1, which keeps the response's order above existing items. For example,
				// three results take indexes 0, 1 and 2, and the previous first item moves to
				// index 3.
				if (response != null && response.Count > 0)
				{
					for (var i = 0; i < response.Count; i++)
					{
						Messages.Insert(i, new MessageItemViewModel(SenderId){ Message = response[i] });
					}

					mIsLoading = false;
				}
				else 
				{
					mHasLoadMore = false;
				}

			}
		}

		/// <summary>
		/// Closes the socket connection that Init opened through the view.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();

			// Disconnect socket
			View.DisconnectSocket();
		}

	}
}
