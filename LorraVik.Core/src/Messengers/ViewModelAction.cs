using System;

namespace LorraVik.Core.Messengers
{
	/// <summary>
	/// An action for the view model of type ViewModelType; every other subscriber ignores it.
	/// </summary>
	public class ViewModelAction
	{
		public ViewModelActionType ActionType { get; set; }
		public object Data { get; set; }
		public Type ViewModelType { get; set; }
	}
}
