/*
 * View side of chat: connecting and disconnecting the socket, sending JSON messages, scrolling,
 * and a report or block option sheet.
 */
using System;

namespace LorraVik.Core.ViewModels
{
    public interface IChatView
    {
        void SendMessage(string jsondata);
	    void ConnectSocket(string socketServer, string jsondata);
		void DisconnectSocket();
	    void ScrollToBottom();
	    void ShowFeatureOption(string reportText, string blockText, Action reportAction, Action blockAction);
	}
}
