/*
 * Holds sign-in and profile state in memory and stores any object as JSON in platform preferences.
 * The key is the type's full name unless one is given, so Save and Retrieve for the same T meet
 * without an explicit key.
 */
using System;
using LorraVik.Core.Enums;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json;
using LorraVik.Core.Models;

namespace LorraVik.Core.Services
{
	public class CachingService : ICachingService
	{
		public bool SignedIn { get; set; }
		/// <summary>
		/// Static, so it is shared across instances and is not part of ICachingService.
		/// </summary>
		public static bool IsGotoFromPushNotification { get; set; }
		public SignUpRequest SignUpRequest { get; set; }
		public UserProfile UserProfile { get; set; }
		public static PushNotificationData NotificationData {get; set;}
	
		public void Save<T>(T data, string key = null)
		{
			if (string.IsNullOrEmpty(key))
			{
				key = typeof(T).FullName;
			}
				
			var service = Mvx.Resolve<IPlatformService>();

			if (data != null)
			{
				var json = JsonConvert.SerializeObject(data);
				service.SetPreference(key, json);
			}
			else
			{
				// Null data is stored as an empty string, which Retrieve turns into default(T).
				service.SetPreference(key, "");
			}
		}

		public T Retrieve<T>(string key = null)
		{
			if (string.IsNullOrEmpty(key))
			{
				key = typeof(T).FullName;
			}

			var service = Mvx.Resolve<IPlatformService>();

			var json = service.GetPreference(key);

			try
			{
				if (!string.IsNullOrEmpty(json))
				{
					return JsonConvert.DeserializeObject<T>(json);
				}
			}
			catch (Exception ex)
			{
				// JSON that fails to deserialize is only logged, and the call falls through to
				// default(T).
				MvxTrace.Warning(ex.Message);
			}

			return default(T);
		}
	}
}
