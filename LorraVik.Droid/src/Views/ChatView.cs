/*
 * Chat screen that talks to the server over one WebSocket. ConnectSocket connects, sends the join
 * message and starts Receive once that message is out. SendMessage chains each further message
 * onto mSending, so sends go out one after another in call order. Received text messages reach
 * ChatViewModel.NewMessage on the UI thread. The view model drives all of this through IChatView
 * after OnViewModelSet hands it this view.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using LorraVik.Core.ViewModels;
using LorraVik.Droid.Views.Dialogs;
using MvvmCross.Droid.Support.V7.AppCompat;
using LorraVik.Core.ViewModels.Items;
using Android.Views;
using LorraVik.Droid.Extensions;
using Android.Util;

namespace LorraVik.Droid.Views
{
	[Activity(ScreenOrientation = ScreenOrientation.SensorPortrait, LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
    public class ChatView : BaseView<ChatViewModel>, IChatView
    {
        /// <summary>
        /// A ClientWebSocket can be connected only once, so ConnectSocket is meant to be called a
        /// single time per view instance.
        /// </summary>
        ClientWebSocket mSocket = new ClientWebSocket();
        /// <summary>
        /// The last send (the join first); each send waits for the one before it.
        /// </summary>
        Task mSending = Task.CompletedTask;

        public void Init()
        {
			FindViewById(Resource.Id.btn_back).SetButtonEffectByFilter();
			FindViewById(Resource.Id.btn_replies).SetButtonEffectByFilter();
			var btn = FindViewById(Resource.Id.btn_settings);
			btn.SetButtonEffectByFilter();

			btn.Click += (sender, args) => ViewModel.ShowMenuCommand.Execute();

			// Reaching the top of the list loads the older messages.
			FindViewById<ListView>(Resource.Id.list).Scroll += (sender, args) =>
			{
				// Scroll fires on each scroll callback while row 0 is showing, not just once, so
				// GetMoreMessages can be called repeatedly.
				if (args.FirstVisibleItem == 0) ViewModel.GetMoreMessages();
			};
        }
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            ViewModel.View = this;
            SetContentView(Resource.Layout.view_chat);
         	
        }

        protected override void OnCreate(Bundle bundle){
            base.OnCreate(bundle);
            // Init runs after base.OnCreate, which sets the view model and through it the content
            // view. Before that point FindViewById finds nothing.
            Init();
		}

        public void ConnectSocket(string socketServer, string jsondata)
        {
            // The connect task is the predecessor of the join send, and Receive waits for that
            // send. If the connect fails, Send logs the error, so Receive resumes with the socket
            // not Open and its loop never starts.
            mSending = Send(mSocket.ConnectAsync(new Uri(socketServer), CancellationToken.None), jsondata);
            Receive(mSending);
        }

        public void SendMessage(string jsondata)
        {
            // Each send awaits the one before it: after A, B and C, C waits for B and B waits for
            // A. Send logs the socket errors its filter accepts instead of faulting, so one failed
            // send does not stop the later ones.
            mSending = Send(mSending, jsondata);
        }

        async Task Send(Task previous, string text)
        {
            try
            {
                await previous;
                // ClientWebSocket allows only one send in progress at a time, which the chaining
                // guarantees. The true argument marks each text as a complete message.
                await mSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception e) when (e is WebSocketException || e is InvalidOperationException || e is OperationCanceledException)
            {
                Log.Warn("ChatView", "Send failed: " + e.Message);
            }
        }

        /// <summary>
        /// Once joined, hands each text message to the view model on the UI thread until the
        /// socket closes.
        /// </summary>
        async void Receive(Task joined)
        {
            // Messages longer than the 4096-byte buffer arrive over several ReceiveAsync calls and
            // are joined in the MemoryStream until EndOfMessage. For example, a 10000-byte message
            // comes as 4096, 4096 and 1808 bytes.
            var buffer = new byte[4096];
            try
            {
                await joined;
                while (mSocket.State == WebSocketState.Open)
                {
                    var message = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await mSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        message.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage);

                    // Binary and close messages are dropped. After the server's close frame the
                    // state leaves Open and the loop ends.
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        var text = Encoding.UTF8.GetString(message.ToArray());
                        RunOnUiThread(() => ViewModel.NewMessage(text));
                    }
                }
            }
            catch (Exception e) when (e is WebSocketException || e is InvalidOperationException || e is OperationCanceledException)
            {
                Log.Warn("ChatView", "Receive ended: " + e.Message);
            }
        }

        /// <summary>
        /// Closes an open socket; one still connecting is aborted.
        /// </summary>
        public async void DisconnectSocket()
        {
            try
            {
                if (mSocket.State == WebSocketState.Open)
                {
                    // CloseOutputAsync sends the close frame without waiting for the reply. The
                    // ReceiveAsync still pending in Receive takes that reply, and its loop then
                    // stops.
                    await mSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                }
                else
                {
                    mSocket.Abort();
                }
            }
            catch (Exception e) when (e is WebSocketException || e is InvalidOperationException || e is OperationCanceledException)
            {
                Log.Warn("ChatView", "Close failed: " + e.Message);
            }
        }

        public void ScrollToBottom()
        {
            RunOnUiThread(() => FindViewById<ListView>(Resource.Id.list).SetSelection(ViewModel.Messages.Count - 1));
        }

        public void ShowFeatureOption(string reportText, string blockText, Action reportAction, Action blockAction)
        {
            // A new dialog is built on each call, so the two actions are subscribed only to this
            // dialog's events.
            var dialog = new ChatSettingsDialog(this) { ReportText = reportText, BlockText = blockText };
            dialog.ReportUserClick += reportAction;
            dialog.BlockUserClick += blockAction;
            dialog.Show();
        }
    }
}
