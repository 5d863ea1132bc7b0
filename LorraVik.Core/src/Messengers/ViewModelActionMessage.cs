/*
 * Wraps a ViewModelAction so it can be published through the MvvmCross messenger with its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace LorraVik.Core.Messengers
{
	public class ViewModelActionMessage : MvxMessage
	{
		public ViewModelActionMessage (object sender, ViewModelAction action) : base (sender)
		{
			Action = action;
		}

		public ViewModelAction Action { get; private set; }
	}
}
