using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace LorraVik.Droid.Views.Dialogs
{
    /// <summary>
    /// The chat menu: report, block (or unblock) and cancel. Each button closes the menu; report and
    /// block then raise their event.
    /// </summary>
    public class ChatSettingsDialog : Dialog
    {
        Button mReportButton;
        Button mBlockButton;

        public event Action ReportUserClick;
        public event Action BlockUserClick;

        public ChatSettingsDialog(Context context) : base(context)
        {
            RequestWindowFeature((int)WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.dialog_chat_settings);

            mReportButton = FindViewById<Button>(Resource.Id.btn_report);
            mReportButton.Click += (sender, args) =>
            {
                Dismiss();
                ReportUserClick?.Invoke();
            };

            mBlockButton = FindViewById<Button>(Resource.Id.btn_block);
            mBlockButton.Click += (sender, args) =>
            {
                Dismiss();
                BlockUserClick?.Invoke();
            };

            FindViewById<Button>(Resource.Id.btn_cancel).Click += (sender, args) => Dismiss();
        }

        public string ReportText
        {
            get { return mReportButton.Text; }
            set { mReportButton.Text = value; }
        }

        /// <summary>
        /// "Block" or "UnBlock", whichever the view model offers.
        /// </summary>
        public string BlockText
        {
            get { return mBlockButton.Text; }
            set { mBlockButton.Text = value; }
        }
    }
}
