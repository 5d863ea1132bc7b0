/*
 * Chat message row: it holds a message, the current user's id used to decide whether the message
 * is the user's own, an image URL built from the message text, and optional raw image bytes.
 */
using LorraVik.Core.Models;
using System;

namespace LorraVik.Core.ViewModels.Items
{
    public class MessageItemViewModel : BaseItemViewModel
    {
        public MessageItemViewModel( string userid ) : base()
        {
            mUserId = userid;
        }

        private string mUserId;

        private MessageModel mMessage;
        public MessageModel Message
        {
            get
            {
                return mMessage;
            }

            set
            {
                mMessage = value;
                RaisePropertyChanged( () => Message );
                // IsMe is recomputed on every set by comparing the sender with the id passed to
                // the constructor, so Message and its SenderId must be non-null here.
                IsMe = mMessage.SenderId.Equals( mUserId );
            }
        }

        private bool mIsMe;
        public bool IsMe
        {
            get { return mIsMe; }
            set
            {
                mIsMe = value;
                RaisePropertyChanged( () => IsMe );
            }
        }

        public string ImageUrl
        {
            get
            {
                // Treats Message.Text as a path appended to the media root; no change notification
                // is raised for this property when Message changes.
                return string.Format( "{0}{1}", AppConstants.MediaUrl, Message.Text );
            }
        }

        private byte[] mImageByte;
        public byte[] ImageByte
        {
            get
            {
                return mImageByte;
            }

            set
            {
                mImageByte = value;
                RaisePropertyChanged(() => ImageByte);
            }
        }
    }
}
