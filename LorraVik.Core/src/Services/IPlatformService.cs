/*
 * Device services behind one interface: the OS, key-value preferences, network and location
 * checks, links, email, and push identifiers.
 */
using System.Threading.Tasks;
using LorraVik.Core.Models;

namespace LorraVik.Core.Services
{
	public interface IPlatformService
    {
        OS OS { get; }

		void ShowNetworkIndicator();
		void HideNetworkIndicator();
        string GetAppVersion();
        string GetDeviceUDID();
		/// <summary>
		/// CachingService stores its JSON through this pair of calls. What a missing key returns
		/// depends on the implementation.
		/// </summary>
		string GetPreference(string key);
		void SetPreference(string key, string value);
	    bool DetectLocationService();
        bool IsNetworkAvailable();
        Task<Location> GetLocation();
        void VibrateAndSound();
        void GoToLocationSettings();
		void OpenLink(string link);
		string GetDeviceToken();
		string GetPlayerId();
		void SendEmail(string subject, string message, string email, string cc);
	}
}
