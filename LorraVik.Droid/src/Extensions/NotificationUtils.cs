/*
 * Tracks posted notification ids per conversation, so all of a conversation's notifications can be
 * cancelled together. The list lives in a static field loaded lazily from shared preferences and
 * is written back as JSON after every change. Save and Retrieve store any object as JSON, by
 * default under its type's full name.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Newtonsoft.Json;

namespace LorraVik.Droid.Extensions
{
    public class NotificationData
    {
        public string ConversationId { get; set; }
        public int Id { get; set; }
    }

    public static class NotificationUtils
    {        
        /// <summary>
        /// Loaded on first use by either public method, then kept in memory for the process
        /// lifetime.
        /// </summary>
        private static List<NotificationData> Data { get; set; }

        static readonly string SharedPreferenceFileName = "RealMe";

        public static bool AddNotification(Context context, string conversationId, int id)
        {
            if (Data == null)
            {
                Data = context.Retrieve<List<NotificationData>>() ?? new List<NotificationData>();
            }

            // A duplicate id returns false and the list is not saved again.
            if (Data.Any(item => item.Id == id))
                return false;
            
            var notificationData = new NotificationData()
            {
                ConversationId = conversationId,
                Id = id
            };
            Data.Add(notificationData);
            context.Save(Data);
            return true;
        }

        public static void CancelNotifications(Context context, string conversationId)
        {
            if (Data == null)
            {
                Data = context.Retrieve<List<NotificationData>>() ?? new List<NotificationData>();
            }
            
            // Matches are collected first, because removing from Data while enumerating it would
            // throw.
            var removingData = new List<NotificationData>();
            foreach (var item in Data.Where(item => item.ConversationId.Equals(conversationId)))
            {
                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.Cancel(item.Id);
                removingData.Add(item);
            }

            foreach (var item in removingData)
            {
                Data.Remove(item);
            }

            // If 100 or more entries remain after removal, every entry is dropped, and those
            // notifications can no longer be cancelled through this list.
            if (Data.Count >= 100)
            {
                Data.Clear(); // avoiding memory leak
            }

            context.Save(Data);
        }

        public static void Save<T>(this Context context, T data, string key = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                key = typeof(T).FullName;
            }
            if (data != null)
            {
                var jsonData = JsonConvert.SerializeObject(data);
                SetPreference(context, key, jsonData);
            }
            else 
            {
                // A null value is stored as an empty string, not removed.
                SetPreference(context, key, "");
            }
        }

        public static T Retrieve<T>(this Context context, string key = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                key = typeof(T).FullName;
            }

            try
            {
                // Any deserialization failure is swallowed, so callers receive default(T).
                return JsonConvert.DeserializeObject<T>(GetPreference(context, key));
            }
            catch (System.Exception)
            {
            }

            return default(T);
        }

        public static string GetPreference(this Context context, string key)
        {
            var preferences = context.GetSharedPreferences(SharedPreferenceFileName, FileCreationMode.Private);
            return preferences.GetString(key, string.Empty);
        }

        public static void SetPreference(this Context context, string key, string value)
        {
            var preferences = context.GetSharedPreferences(SharedPreferenceFileName, FileCreationMode.Private);
            var editor = preferences.Edit();
            editor.PutString(key, value);
            // Commit writes synchronously before returning.
            editor.Commit();
        }
    }
}
