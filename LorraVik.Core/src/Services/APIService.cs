/*
 * Wraps the app's REST backend in one class: each public method builds a URL from APIUrls and an
 * anonymous body, calls one of five private verb helpers, and turns the ApiResponse envelope into
 * a model, a bool or null. The helpers follow one sequence: a reachability check that shows a
 * toast and returns default when offline, a global Flurl client-factory setting, and, for
 * authenticated calls, a bearer token read from CrossSettings under "UserData" that is renewed
 * when its "UserExp" expiry is near. Failures come back as default values rather than exceptions.
 * Errors go either to a caller-supplied handler or to HandleErrors, which clears the stored token
 * on a 401 and publishes a TokenExpired message. Uploadfile bypasses the helpers and calls Flurl
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl.Http;
using System.Net.Http;
using LorraVik.Core.Models;
using Flurl;
using System.IO;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Newtonsoft.Json;
using LorraVik.Core.Messengers;
using LorraVik.Core.ViewModels;
using MvvmCross.Plugins.Network.Reachability;
using Flurl.Http.Content;
using Flurl.Http.Configuration;
using ModernHttpClient;

namespace LorraVik.Core.Services
{
    /// <summary>
    /// Holds no fields; the state shared between calls lives in CrossSettings (the "UserData" token
    /// and the "UserExp" expiry) and in Flurl's global configuration.
    /// </summary>
    public class APIService : IAPIService
    {
        /// <summary>
        /// Sends a GET and deserializes the JSON body into T. It returns default(T), which is null
        /// for the envelope types used here, when offline, when authentication is needed but no
        /// token is stored, or when the request throws, so callers cannot tell these cases apart.
        /// exceptionHandlerAction replaces HandleErrors only for the main request, not for the
        /// renewal.
        /// </summary>
        async Task<T> Get<T>(string url, bool needAuthentication, Action<Exception> exceptionHandlerAction = null)
        {
            var reachability = MvvmCross.Platform.Mvx.Resolve<IMvxReachability>();
            // Runs before anything else, so an offline call never reads settings or attempts a
            // renewal; the toast is the only feedback and no exception handler is invoked.
            if (!reachability.IsHostReachable("https://www.google.com.vn/"))
            {
                MvvmCross.Platform.Mvx.Resolve<IMessageboxService>().ShowToast(AppConstants.NotInternetConnectionMessage);
                return default(T);
            }
            
            // Sets Flurl's global HttpClientFactory on each call, so it applies to every Flurl
            // request in the process, including Uploadfile once any helper has run.
            FlurlHttp.Configure(c => c.HttpClientFactory = new ModernHttpClientFactory());
            if (needAuthentication)
            {
                // An absent key yields a null token because of the null default, and the emptiness
                // check below then stops the call.
                var token = CrossSettings.Current.GetValueOrDefault("UserData",null);
                var expDate = CrossSettings.Current.GetValueOrDefault("UserExp", default(DateTime));
                // Renews when the stored expiry is less than one day away or already past. When
                // "UserExp" was never stored, the default is DateTime.MinValue, which always
                // compares as earlier, so a renewal is tried on every authenticated call with a
                // stored token. Example:
                // an expiry at 10:00 tomorrow with the clock at 11:00 today is within the day, so
                // it renews.
                if (!string.IsNullOrEmpty(token) && expDate.CompareTo(DateTime.Now.AddDays(1)) <= 0)
                {
                    // Renewal errors always go to HandleErrors, even when the caller passed its
                    // own handler. If the renewal's error body carries StatusCode 401,
                    // HandleErrors removes "UserData" from settings, but the local token still
                    // holds the old value, so the main request below is still sent with it.
                    try
                    {
                        //renew token exp date
                        var userData = await APIUrls.RenewToken.WithOAuthBearerToken(token).GetJsonAsync<ApiResponse<UserData>>();
                        // Settings are written only for a successful response that carries data.
                        // Otherwise the stored token and expiry stay as they were. The request below
                        // sends the renewed token.
                        if (userData != null && userData.IsSuccess && userData.Data != null)
                        {
                            CrossSettings.Current.AddOrUpdateValue("UserData", userData.Data.Token);
                            token = userData.Data.Token;
                            // Exp goes to the tick-count DateTime constructor. The result has
                            // Unspecified kind, which ToLocalTime treats as UTC before converting,
                            // so the stored expiry is in local time like the DateTime.Now
                            // comparison above.
                            CrossSettings.Current.AddOrUpdateValue("UserExp", new DateTime(userData.Data.Exp).ToLocalTime());
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleErrors(ex);
                    }
                }

                // Checked after renewal. With no stored token, no request is sent and neither the
                // handler nor HandleErrors runs, so the caller simply gets null.
                if (string.IsNullOrEmpty(token))
                {
                    return default(T);
                }

                try
                {
                    // Awaiting inside the try makes network, HTTP status and JSON errors land in
                    // the catch below instead of faulting the returned task.
                    return await url.WithOAuthBearerToken(token).GetJsonAsync<T>();
                }
                catch (Exception ex)
                {
                    // A caller handler fully replaces HandleErrors, so no toast or 401 logout
                    // happens for that call. SignIn passes an empty handler, which silences its
                    // errors.
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);
                    }
                }
            }
            else
            {
                try
                {
                    // On the unauthenticated path no token is read or renewed and no Authorization
                    // header is sent.
                    return await url.GetJsonAsync<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);
                    }
                }
            }

            // Reached only after the main request throws, because each successful path returns
            // from inside its try.
            return default(T);
        }

        /// <summary>
        /// Follows the same sequence as Get, but serializes body as the JSON request content and
        /// reads the response JSON into T with ReceiveJson.
        /// </summary>
        async Task<T> Post<T>(string url, object body, bool needAuthentication, Action<Exception> exceptionHandlerAction = null)
        {
            var reachability = MvvmCross.Platform.Mvx.Resolve<IMvxReachability>();
            if (!reachability.IsHostReachable("https://www.google.com.vn/"))
            {
                MvvmCross.Platform.Mvx.Resolve<IMessageboxService>().ShowToast(AppConstants.NotInternetConnectionMessage);
                return default(T);
            }

            FlurlHttp.Configure(c => c.HttpClientFactory = new ModernHttpClientFactory());
            if (needAuthentication)
            {
                var token = CrossSettings.Current.GetValueOrDefault("UserData", null);
                var expDate = CrossSettings.Current.GetValueOrDefault("UserExp", default(DateTime));
                // Uses the same one-day renewal rule as Get, with the same DateTime.MinValue
                // default for a missing expiry.
                if (!string.IsNullOrEmpty(token) && expDate.CompareTo(DateTime.Now.AddDays(1)) <= 0)
                {
                    try
                    {
                        //renew token exp date
                        var userData = await APIUrls.RenewToken.WithOAuthBearerToken(token).GetJsonAsync<ApiResponse<UserData>>();
                        if (userData != null && userData.IsSuccess && userData.Data != null)
                        {
                            CrossSettings.Current.AddOrUpdateValue("UserData", userData.Data.Token);
                            token = userData.Data.Token;
                            CrossSettings.Current.AddOrUpdateValue("UserExp", new DateTime(userData.Data.Exp).ToLocalTime());
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleErrors(ex);
                    }
                }

                // With no token the POST is skipped entirely and the caller sees null.
                if (string.IsNullOrEmpty(token))
                {
                    return default(T);
                }

                try
                {
                    // ReceiveJson is chained inside the same await, so a failure in either sending
                    // or deserializing reaches the catch.
                    return await url.WithOAuthBearerToken(token).PostJsonAsync(body).ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }
            else
            {
                try
                {
                    // Used by SignUp, ValidateEmail, ResetPassword and SignIn, which all send
                    // their bodies without a bearer token.
                    return await url.PostJsonAsync(body).ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Mirrors Post but sends an HTTP PATCH, with the same reachability check, renewal and
        /// error routing.
        /// </summary>
        async Task<T> Patch<T>(string url, object body, bool needAuthentication, Action<Exception> exceptionHandlerAction = null)
        {
            var reachability = MvvmCross.Platform.Mvx.Resolve<IMvxReachability>();
            if (!reachability.IsHostReachable("https://www.google.com.vn/"))
            {
                MvvmCross.Platform.Mvx.Resolve<IMessageboxService>().ShowToast(AppConstants.NotInternetConnectionMessage);
                return default(T);
            }

            FlurlHttp.Configure(c => c.HttpClientFactory = new ModernHttpClientFactory());
            if (needAuthentication)
            {
                var token = CrossSettings.Current.GetValueOrDefault("UserData", null);
                var expDate = CrossSettings.Current.GetValueOrDefault("UserExp", default(DateTime));
                if (!string.IsNullOrEmpty(token) && expDate.CompareTo(DateTime.Now.AddDays(1)) <= 0)
                {
                    try
                    {
                        //renew token exp date
                        var userData = await APIUrls.RenewToken.WithOAuthBearerToken(token).GetJsonAsync<ApiResponse<UserData>>();
                        if (userData != null && userData.IsSuccess && userData.Data != null)
                        {
                            CrossSettings.Current.AddOrUpdateValue("UserData", userData.Data.Token);
                            token = userData.Data.Token;
                            CrossSettings.Current.AddOrUpdateValue("UserExp", new DateTime(userData.Data.Exp).ToLocalTime());
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleErrors(ex);
                    }
                }

                // A missing token returns null before any PATCH is sent.
                if (string.IsNullOrEmpty(token))
                {
                    return default(T);
                }

                try
                {
                    return await url.WithOAuthBearerToken(token).PatchJsonAsync(body).ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }
            else
            {
                try
                {
                    return await url.PatchJsonAsync(body).ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Mirrors Post but sends an HTTP PUT. The profile, settings, location and read-state
        /// updates below go through it.
        /// </summary>
        async Task<T> Put<T>(string url, object body, bool needAuthentication, Action<Exception> exceptionHandlerAction = null)
        {
            var reachability = MvvmCross.Platform.Mvx.Resolve<IMvxReachability>();
            if (!reachability.IsHostReachable("https://www.google.com.vn/"))
            {
                MvvmCross.Platform.Mvx.Resolve<IMessageboxService>().ShowToast(AppConstants.NotInternetConnectionMessage);
                return default(T);
            }

            FlurlHttp.Configure(c => c.HttpClientFactory = new ModernHttpClientFactory());
            if (needAuthentication)
            {
                var token = CrossSettings.Current.GetValueOrDefault("UserData", null);
                var expDate = CrossSettings.Current.GetValueOrDefault("UserExp", default(DateTime));
                if (!string.IsNullOrEmpty(token) && expDate.CompareTo(DateTime.Now.AddDays(1)) <= 0)
                {
                    try
                    {
                        //renew token exp date
                        var userData = await APIUrls.RenewToken.WithOAuthBearerToken(token).GetJsonAsync<ApiResponse<UserData>>();
                        if (userData != null && userData.IsSuccess && userData.Data != null)
                        {
                            CrossSettings.Current.AddOrUpdateValue("UserData", userData.Data.Token);
                            token = userData.Data.Token;
                            CrossSettings.Current.AddOrUpdateValue("UserExp", new DateTime(userData.Data.Exp).ToLocalTime());
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleErrors(ex);
                    }
                }

                // A missing token returns null before any PUT is sent.
                if (string.IsNullOrEmpty(token))
                {
                    return default(T);
                }

                try
                {
                    return await url.WithOAuthBearerToken(token).PutJsonAsync(body).ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }
            else
            {
                try
                {
                    return await url.PutJsonAsync(body).ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// Takes no body, like Get, but sends an HTTP DELETE and still reads a JSON envelope from
        /// the response with ReceiveJson.
        /// </summary>
        async Task<T> Delete<T>(string url, bool needAuthentication, Action<Exception> exceptionHandlerAction = null)
        {
            var reachability = MvvmCross.Platform.Mvx.Resolve<IMvxReachability>();
            if (!reachability.IsHostReachable("https://www.google.com.vn/"))
            {
                MvvmCross.Platform.Mvx.Resolve<IMessageboxService>().ShowToast(AppConstants.NotInternetConnectionMessage);
                return default(T);
            }

            FlurlHttp.Configure(c => c.HttpClientFactory = new ModernHttpClientFactory());
            if (needAuthentication)
            {
                var token = CrossSettings.Current.GetValueOrDefault("UserData", null);
                var expDate = CrossSettings.Current.GetValueOrDefault("UserExp", default(DateTime));
                if (!string.IsNullOrEmpty(token) && expDate.CompareTo(DateTime.Now.AddDays(1)) <= 0)
                {
                    try
                    {
                        //renew token exp date
                        var userData = await APIUrls.RenewToken.WithOAuthBearerToken(token).GetJsonAsync<ApiResponse<UserData>>();
                        if (userData != null && userData.IsSuccess && userData.Data != null)
                        {
                            CrossSettings.Current.AddOrUpdateValue("UserData", userData.Data.Token);
                            token = userData.Data.Token;
                            CrossSettings.Current.AddOrUpdateValue("UserExp", new DateTime(userData.Data.Exp).ToLocalTime());
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleErrors(ex);
                    }
                }

                // A missing token returns null before any DELETE is sent.
                if (string.IsNullOrEmpty(token))
                {
                    return default(T);
                }

                try
                {
                    return await url.WithOAuthBearerToken(token).DeleteAsync().ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }
            else
            {
                try
                {
                    return await url.DeleteAsync().ReceiveJson<T>();
                }
                catch (Exception ex)
                {
                    if (exceptionHandlerAction != null)
                    {
                        exceptionHandlerAction(ex);
                    }
                    else
                    {
                        HandleErrors(ex);

                    }
                }
            }

            // Reached only after the DELETE throws; successful paths return inside their try
            // blocks.
            return default(T);
        }

        /// <summary>
        /// Acts only on FlurlHttpException; any other exception type passes through without
        /// feedback.
        /// </summary>
        void HandleErrors(Exception ex)
        {
            if (ex is FlurlHttpException)
            {
                try
                {
                    // Parses the error response body as the same ApiResponse envelope. If the body
                    // is not that JSON, the outer catch swallows the exception and nothing is
                    // shown.
                    var apiResponse = ((FlurlHttpException)ex).GetResponseJson<ApiResponse<object>>();
                    // A successful envelope inside an error response is ignored.
                    if (apiResponse != null && !apiResponse.IsSuccess)
                    {
                        // The 401 is read from the envelope's StatusCode field, not from the HTTP
                        // status of the response.
                        if (apiResponse.StatusCode == 401)
                        {
                            //logout app, notify to logout screen
                            CrossSettings.Current.Remove("UserData");

                            // Only "UserData" is removed and "UserExp" stays. Later authenticated
                            // calls then find no token and return null before sending anything.
                            ViewModelAction state = new ViewModelAction()
                            {
                                ActionType = ViewModelActionType.TokenExpired,
                                Data = true,
                                ViewModelType = typeof(MainViewModel)
                            };

                            // Published through the MvvmCross messenger with this service as
                            // sender, carrying a TokenExpired action for MainViewModel with Data
                            // true.
                            MvvmCross.Platform.Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>().Publish(new ViewModelActionMessage(this, state));
                        }
                        else
                        {
                            // Data is shown as the toast text. When Data is null, ToString throws
                            // inside the try and the empty catch drops it, so no toast appears.
                            MvvmCross.Platform.Mvx.Resolve<IMessageboxService>().ShowToast(apiResponse.Data.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sends an unauthenticated POST and returns the UserData only when the envelope is
        /// successful and carries data, otherwise null. The returned token is not written to
        /// settings here.
        /// </summary>
        public async Task<UserData> SignUp(string email, string password, string fullName, int age, string avatarUrl, int gender, int interestedInGender)
        {
            var apiResponse = await Post<ApiResponse<UserData>>(APIUrls.SignUp, new
            {
                Email = email,
                Password = password,
                FullName = fullName,
                Age = age,
                AvatarUrl = avatarUrl,
                Gender = gender,
                InterestedInGender = interestedInGender
            }, false);

            if (apiResponse != null && apiResponse.IsSuccess && apiResponse.Data != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// Posts the bytes as a multipart field named "file" with the fixed file name "image.png".
        /// It skips the reachability check and the bearer token, and any exception, including the
        /// one Flurl raises for a non-success HTTP status, yields null with no toast.
        /// </summary>
        public async Task<FileResponse> Uploadfile(byte[] file)
        {
            try
            {
                // The MemoryStream wraps the given array; a null array throws here and the catch
                // turns it into a null result.
                Stream stream = new MemoryStream(file);
                HttpResponseMessage response = await APIUrls.UploadFile.PostMultipartAsync(mp => mp
                            .AddFile("file", stream, "image.png"));

                // Blocks on Result to read the body, then parses it with Newtonsoft directly. An
                // empty or "null" body gives a null apiResponse, the IsSuccess access below
                // throws, and the catch returns null.
                var apiResponse = JsonConvert.DeserializeObject<ApiResponse<LorraVik.Core.Models.FileResponse>>(response.Content.ReadAsStringAsync().Result);
                if (apiResponse.IsSuccess)
                {
                    return apiResponse.Data;
                }

                return null;
            }
            catch (HttpRequestException)
            { }
            catch (Exception)
            { }

            return null;
        }

        /// <summary>
        /// Returns true only for a successful envelope. Being offline, a thrown request and an
        /// unsuccessful envelope all give false.
        /// </summary>
        public async Task<bool> ValidateEmail(string email)
        {
            var apiResponse = await Post<ApiResponse<object>>(APIUrls.ValidateEmail, new
            {
                Email = email
            }, false);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// Only IsSuccess decides the result; the bool carried in Data is not read.
        /// </summary>
        public async Task<bool> ResetPassword(string email)
        {
            var apiResponse = await Post<ApiResponse<bool>>(APIUrls.ResetPassword, new
            {
                Email = email
            }, false);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// The empty handler replaces HandleErrors, so a failed sign-in shows no server message and
        /// never triggers the 401 logout; the caller only sees null. The returned token is not
        /// stored here.
        /// </summary>
        public async Task<UserData> SignIn(string email, string password)
        {
            var res = await Post<ApiResponse<UserData>>(APIUrls.SignIn, new
            {
                Email = email,
                Password = password
            }, false, (obj) =>
            {
                return;
            });

            if (res != null && res.IsSuccess)
            {
                return res.Data;
            }

            return null;
        }

        /// <summary>
        /// Sends an authenticated PUT to the character "location" segment. As with the other bool
        /// methods, false covers offline, a missing token, a thrown request and an unsuccessful
        /// reply.
        /// </summary>
        public async Task<bool> UpdateLocation(double latitude, double longitude)
        {
            var apiReponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("location"), new
            {
                Latitude = latitude,
                Longitude = longitude
            }, true);

            return apiReponse != null && apiReponse.IsSuccess;
        }

        /// <summary>
        /// Returns Data only when IsSuccess is set; any failure, including a missing token, gives
        /// null.
        /// </summary>
        public async Task<UserProfile> GetProfile()
        {
            var apiResponse = await Get<ApiResponse<UserProfile>>(APIUrls.Character, true);

            if (apiResponse != null && apiResponse.IsSuccess)
            {
                return apiResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// Reads from the same "discovery-settings" path that UpdateDiscoverySettings writes to.
        /// </summary>
        public async Task<DistanceObject> GetDiscoverySetting()
        {
            var apiResponse = await Get<ApiResponse<DistanceObject>>(APIUrls.Character.AppendPathSegment("discovery-settings"), true);

            if (apiResponse != null && apiResponse.IsSuccess)
            {
                return apiResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// Both values are sent as ints in one PUT body; the result is true only for a successful
        /// envelope.
        /// </summary>
        public async Task<bool> UpdateDiscoverySettings(int distance, int interestedInGender)
        {
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("discovery-settings"),
                                                                    new
                                                                    {
                                                                        Distance = distance,
                                                                        InterestedInGender = interestedInGender
                                                                    }
                                                                    , true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// Checks only that Data is present, not IsSuccess, so a list carried in an unsuccessful
        /// envelope is still returned.
        /// </summary>
        public async Task<List<WhoLikedMeModel>> GetWhoLikedMe()
        {
            var apiResponse = await Get<ApiResponse<List<WhoLikedMeModel>>>(APIUrls.Character.AppendPathSegment("received-likes"), true);
            if (apiResponse != null && apiResponse.Data != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// Every argument is sent as a field of one PUT body to the character root, including the
        /// avatar list. The result only reports IsSuccess.
        /// </summary>
        public async Task<bool> UpdateProfile(string fullName, int age, int gender, string introduction, string voiceRecordingUrl,
                                                List<string> favoriteAnimes, List<string> favoriteCharacters,
                                                string race, int religion, int typeOfAnimeFan, string favoriteAnimeSong, string hometown, 
                                                List<AvatarModel> avatars)
        {
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character,
                                                        new
                                                        {
                                                            FullName = fullName,
                                                            Age = age,
                                                            Gender = gender,
                                                            Introduction = introduction,
                                                            VoiceRecordingUrl = voiceRecordingUrl,
                                                            FavoriteAnimes = favoriteAnimes,
                                                            FavoriteCharacters = favoriteCharacters,
                                                            Race = race,
                                                            Religion = religion,
                                                            TypeOfAnimeFan = typeOfAnimeFan,
                                                            FavoriteAnimeSong = favoriteAnimeSong,
                                                            Hometown = hometown,
                                                            Avatars = avatars
                                                        }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// Registers playerId under the character "devices" segment; DeleteDevice removes the same
        /// id by appending it to that path.
        /// </summary>
        public async Task<bool> NotifyDevice(string playerId)
        {
            var apiResponse = await Post<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("devices"),
                                                new
                                                {
                                                    PlayerId = playerId
                                                }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// Appends characterid to the match-feed URL and returns Data whenever any envelope came
        /// back, without checking IsSuccess.
        /// </summary>
        public async Task<CharacterModel> GetUser(string characterid)
        {
            var apiResponse = await Get<ApiResponse<CharacterModel>>(APIUrls.MatchFeed.AppendPathSegment(characterid), true);
            if (apiResponse != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        public async Task<bool> LikeAction(string receiverId)
        {
            var apiResponse = await Post<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("likes"),
                                                new
                                                {
                                                    ReceiverId = receiverId
                                                }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> DislikeAction(string receiverId)
        {
            var apiResponse = await Post<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("dislikes"),
                                                new
                                                {
                                                    ReceiverId = receiverId
                                                }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// Returns Data from any envelope, successful or not; null comes only from a failed or
        /// skipped request.
        /// </summary>
        public async Task<MatchFeedResponse> GetMatchFeed()
        {
            var apiResponse = await Get<ApiResponse<MatchFeedResponse>>(APIUrls.MatchFeed, true);

            if (apiResponse != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// Like GetWhoLikedMe, it checks that Data is present rather than IsSuccess.
        /// </summary>
        public async Task<List<Matches>> GetMatches()
        {
            var apiResponse = await Get<ApiResponse<List<Matches>>>(APIUrls.Matches, true);
            if (apiResponse != null && apiResponse.Data != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        public async Task<bool> DeleteDevice(string playerId)
        {
            // Builds the path as devices/{playerId}; for example, playerId "abc" gives the
            // character URL followed by /devices/abc.
            var apiResponse = await Delete<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("devices").AppendPathSegment(playerId), true);
            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<List<MessageModel>> LoadLastestMessages(string senderid, string receiverid)
        {
            // NullValueHandling.Remove drops null values from the query, so senderid "a" with a
            // null receiverid produces only ?senderid=a.
            var apiResponse = await Get<ApiResponse<List<MessageModel>>>(APIUrls.Messages.SetQueryParams(new
            {
                senderid = senderid,
                receiverid = receiverid,
            }, Flurl.NullValueHandling.Remove), true);

            if (apiResponse != null && apiResponse.Data != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        public async Task<List<MessageModel>> LazyLoadingMessages(string senderid, string receiverid, string messageid)
        {
            // messageid is added as a third query parameter next to the two ids, and any of the
            // three that is null is omitted.
            var apiResponse = await Get<ApiResponse<List<MessageModel>>>(APIUrls.LazyLoadingMessage.SetQueryParams(new
            {
                senderid = senderid,
                receiverid = receiverid,
                messageid = messageid
            }, Flurl.NullValueHandling.Remove), true);
            if (apiResponse != null && apiResponse.Data != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// giftType is sent as an int next to the receiver id in an authenticated POST.
        /// </summary>
        public async Task<bool> SendGift(string receiverId, int giftType)
        {
            var apiResponse = await Post<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("sending-gift-actions"),new
            {
                ReceiverId = receiverId,
                GiftType = giftType
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> ResetUnReadLike()
        {
            // The path selects the action. The body carries one field, ResetUnReadLike, set to an
            // empty string.
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("reset-unread-likes"),new
            {
                ResetUnReadLike = string.Empty
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> ResetUnReadMatches()
        {
            // Sends the same one-field body as ResetUnReadLike, under the "reset-unread-matches"
            // segment.
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("reset-unread-matches"), new
            {
                ResetUnReadLike = string.Empty
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> UpdateLastActive()
        {
            // Sends the same one-field body, under the "last-active-date" segment.
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("last-active-date"), new
            {
                ResetUnReadLike = string.Empty
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        /// <summary>
        /// Goes through Get with authentication, so if the stored expiry is within a day, Get first
        /// renews and stores a token, and this call then renews again with that token. The token
        /// returned here is not saved to settings by this method.
        /// </summary>
        public async Task<UserData> RenewToken()
        {
            var apiResponse = await Get<ApiResponse<UserData>>(APIUrls.RenewToken, true);
            if (apiResponse != null)
            {
                return apiResponse.Data;
            }

            return null;
        }

        public async Task<bool> UpdateReadMatches(string characterid)
        {
            // The path is matches/{characterid}, with the same one-field body as the reset calls.
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("matches").AppendPathSegment(characterid), new
            {
                ResetUnReadLike = string.Empty
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> UpdateReadLikes(string characterid)
        {
            // The path is received-likes/{characterid}, the same segment GetWhoLikedMe reads from,
            // followed by the id.
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("received-likes").AppendPathSegment(characterid), new
            {
                ResetUnReadLike = string.Empty
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> UpdateSetting(string email, string password)
        {
            // PUTs the new email and password to the UpdateUser URL with the current token. The
            // stored token itself is left unchanged.
            var apiResponse = await Put<ApiResponse<bool>>(APIUrls.UpdateUser, new
            {
                Email = email,
                Password = password
            }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> BlockUser(string receiverId)
        {
            // POSTs the receiver id to the "blocks" segment; UnBlockUser undoes it with a DELETE
            // on blocks/{receiverId}.
            var apiResponse = await Post<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("blocks"),
                                                new
                                                {
                                                    ReceiverId = receiverId
                                                }, true);

            return apiResponse != null && apiResponse.IsSuccess;
        }

        public async Task<bool> UnBlockUser(string receiverId)
        {
            // The id goes in the path rather than a body, since Delete sends no content.
            var apiResponse = await Delete<ApiResponse<bool>>(APIUrls.Character.AppendPathSegment("blocks").AppendPathSegment(receiverId), true);
            return apiResponse != null && apiResponse.IsSuccess;
        }
    }
}
