// Stand-in for the LorraVik backend: hosts on 127.0.0.1 the REST API under /api/ (every URL APIService calls),
// the uploaded images under /images/{name}, and the chat WebSocket at /chat, all in memory.
// Start it in-process with BackendServer.Start(port) (port 0 picks a free one), or run Program alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorraVik.Core.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorraVik.Server
{
	public sealed class BackendServer : IDisposable
	{
		readonly Store mStore = new Store();
		// Open chat sockets by member id; guarded by the store's lock.
		readonly Dictionary<string, List<ChatConnection>> mSockets = new Dictionary<string, List<ChatConnection>>();

		BackendServer(WebApplication app) { App = app; }

		public WebApplication App { get; }
		public int Port { get; private set; }
		public string BaseUrl => $"http://127.0.0.1:{Port}/";
		/// <summary>For AppConstants.ApiBaseUrl.</summary>
		public string ApiBaseUrl => BaseUrl + "api/";
		/// <summary>For AppConstants.ChatServerUrl.</summary>
		public string ChatUrl => $"ws://127.0.0.1:{Port}/chat";
		/// <summary>Where an uploaded file's name can be fetched.</summary>
		public string ImagesUrl => BaseUrl + "images/";

		/// <summary>
		/// Starts listening on 127.0.0.1 at the port (0 = a free one; Port then tells which) and returns once bound.
		/// </summary>
		public static BackendServer Start(int port = 5080)
		{
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
			var server = new BackendServer(builder.Build());
			server.MapRoutes();
			server.App.StartAsync().GetAwaiter().GetResult();
			server.Port = new Uri(server.App.Urls.First()).Port;
			return server;
		}

		/// <summary>
		/// Stopping also ends the open chat sockets (their reads wait on ApplicationStopping).
		/// </summary>
		public void Stop() => App.StopAsync().GetAwaiter().GetResult();

		public void Dispose()
		{
			Stop();
			App.DisposeAsync().AsTask().GetAwaiter().GetResult();
		}

		#region REST

		class Call
		{
			public HttpContext Http;
			public Member Me;
			public JObject Body;
			public IFormFile File;
			public string Route(string key) => (string)Http.Request.RouteValues[key];
			public string Query(string key) => Http.Request.Query[key].FirstOrDefault();
		}

		void MapRoutes()
		{
			var s = mStore;
			Api("POST", "auth/sign-up", c => s.SignUp(c.Body), false);
			Api("POST", "auth/sign-in", c => s.SignIn(c.Body), false);
			Api("GET", "auth/renew-token", c => s.Issue(c.Me));
			Api("POST", "auth/validate-email", c => { s.CheckEmailFree(Store.S(c.Body, "Email")?.Trim()); return true; }, false);
			Api("POST", "auth/reset-password", c => s.ResetPassword(c.Body), false);
			Api("PUT", "user", c => s.UpdateUser(c.Me, c.Body));
			Api("POST", "files", c => new FileResponse { FileName = s.SaveFile(Read(c.File), c.File.FileName) }, false);

			Api("GET", "character", c => s.OwnProfile(c.Me));
			Api("PUT", "character", c => s.UpdateProfile(c.Me, c.Body));
			Api("PUT", "character/location", c => s.UpdateLocation(c.Me, c.Body));
			Api("GET", "character/discovery-settings", c => s.DiscoverySettings(c.Me));
			Api("PUT", "character/discovery-settings", c => s.UpdateDiscoverySettings(c.Me, c.Body));
			Api("GET", "character/received-likes", c => s.WhoLikedMe(c.Me));
			Api("PUT", "character/received-likes/{id}", c => s.ReadLike(c.Me, c.Route("id")));
			Api("POST", "character/devices", c => s.AddDevice(c.Me, c.Body));
			Api("DELETE", "character/devices/{playerId}", c => s.RemoveDevice(c.Me, c.Route("playerId")));
			Api("POST", "character/likes", c => s.React(c.Me, c.Body, true));
			Api("POST", "character/dislikes", c => s.React(c.Me, c.Body, false));
			Api("POST", "character/sending-gift-actions", c => s.SendGift(c.Me, c.Body));
			Api("PUT", "character/reset-unread-likes", c => s.ResetUnreadLikes(c.Me));
			Api("PUT", "character/reset-unread-matches", c => s.ResetUnreadMatches(c.Me));
			Api("PUT", "character/last-active-date", c => s.UpdateLastActive(c.Me));
			Api("PUT", "character/matches/{id}", c => s.ReadMatch(c.Me, c.Route("id")));
			Api("POST", "character/blocks", c => s.Block(c.Me, c.Body));
			Api("DELETE", "character/blocks/{id}", c => s.Unblock(c.Me, c.Route("id")));

			Api("GET", "match-feed", c => s.Feed(c.Me));
			Api("GET", "match-feed/{id}", c => s.View(c.Me, c.Route("id")));
			Api("GET", "matches", c => s.Matches(c.Me));
			Api("GET", "messages", c => s.Messages(c.Me, c.Query("senderid"), c.Query("receiverid"), null, false));
			Api("GET", "messages/older", c => s.Messages(c.Me, c.Query("senderid"), c.Query("receiverid"), c.Query("messageid"), true));

			App.MapGet("/images/{name}", (string name) =>
			{
				byte[] data;
				lock (mStore)
					data = mStore.File(name);
				if (data == null)
					return Results.NotFound();
				return Results.File(data, new FileExtensionContentTypeProvider().TryGetContentType(name, out var type) ? type : "application/octet-stream");
			});

			App.UseWebSockets();
			App.Map("/chat", Chat);
			App.MapFallback(http => Write(http, 404, "There is no such address."));
		}

		static byte[] Read(IFormFile file)
		{
			if (file == null)
				throw new ApiError(400, "The upload has no \"file\" field.");
			using (var stream = new MemoryStream())
			{
				file.CopyTo(stream);
				return stream.ToArray();
			}
		}

		void Api(string verb, string pattern, Func<Call, object> handler, bool needAuthentication = true) =>
			App.MapMethods("/api/" + pattern, new[] { verb }, (HttpContext http) => Answer(http, handler, needAuthentication));

		/// <summary>
		/// Reads the JSON body (or the multipart form), runs the handler under the store's lock and answers an
		/// ApiResponse: the result as Data, or for an error its HTTP status, StatusCode and the message as Data.
		/// </summary>
		async Task Answer(HttpContext http, Func<Call, object> handler, bool needAuthentication)
		{
			var call = new Call { Http = http, Body = new JObject() };
			string text = null;
			if (http.Request.HasFormContentType)
				call.File = (await http.Request.ReadFormAsync()).Files["file"];
			else
				text = await new StreamReader(http.Request.Body).ReadToEndAsync();

			int status = 200;
			object data;
			lock (mStore)
			{
				try
				{
					if (needAuthentication)
						call.Me = mStore.Authenticate(http.Request.Headers.Authorization);
					if (!string.IsNullOrWhiteSpace(text))
						call.Body = JObject.Parse(text);
					data = handler(call);
				}
				catch (ApiError e)
				{
					status = e.Status;
					data = e.Message;
				}
				catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is ArgumentException)
				{
					status = 400;
					data = "The request is not valid.";
				}
				// Serialized inside the lock: the answer may hold the store's own objects.
				text = JsonConvert.SerializeObject(new ApiResponse<object> { IsSuccess = status == 200, StatusCode = status, Data = data });
			}
			http.Response.StatusCode = status;
			http.Response.ContentType = "application/json; charset=utf-8";
			await http.Response.WriteAsync(text);
		}

		static Task Write(HttpContext http, int status, string message)
		{
			http.Response.StatusCode = status;
			http.Response.ContentType = "application/json; charset=utf-8";
			return http.Response.WriteAsync(JsonConvert.SerializeObject(new ApiResponse<object> { StatusCode = status, Data = message }));
		}

		#endregion

		#region Chat

		class ChatConnection
		{
			readonly SemaphoreSlim mGate = new SemaphoreSlim(1, 1);
			public WebSocket Socket;

			public async Task Send(string text)
			{
				await mGate.WaitAsync();
				try
				{
					await Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
				}
				catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					// A socket that went away meanwhile is dropped when its own loop ends.
				}
				finally
				{
					mGate.Release();
				}
			}
		}

		/// <summary>
		/// The first text message joins: {UserData: token, SenderId, FullName}. Each later one,
		/// {SenderId, ReceiverId, Text, IsImage}, is stored as sent by the joined member and forwarded in
		/// MessageModel form to the receiver's open sockets.
		/// </summary>
		async Task Chat(HttpContext http)
		{
			if (!http.WebSockets.IsWebSocketRequest)
			{
				await Write(http, 400, "Connect with a WebSocket.");
				return;
			}

			var connection = new ChatConnection { Socket = await http.WebSockets.AcceptWebSocketAsync() };
			Member me = null;
			try
			{
				string text;
				while ((text = await Receive(connection.Socket, App.Lifetime.ApplicationStopping)) != null)
				{
					List<ChatConnection> targets = null;
					lock (mStore)
					{
						try
						{
							var body = JObject.Parse(text);
							if (me == null)
							{
								me = mStore.Authenticate("Bearer " + Store.S(body, "UserData"));
								if (!mSockets.TryGetValue(me.Id, out var own))
									mSockets[me.Id] = own = new List<ChatConnection>();
								own.Add(connection);
								continue;
							}
							var message = mStore.AddMessage(me, Store.S(body, "ReceiverId"), Store.S(body, "Text"),
								(bool?)body.GetValue("IsImage", StringComparison.OrdinalIgnoreCase) ?? false);
							text = JsonConvert.SerializeObject(message);
							targets = mSockets.TryGetValue(message.ReceiverId, out var list) ? list.ToList() : null;
						}
						catch (ApiError e) when (me == null)
						{
							break;
						}
						catch (Exception e) when (e is ApiError || e is JsonException || e is FormatException || e is InvalidCastException)
						{
							// A message that can't be stored is dropped.
						}
					}
					foreach (var target in targets ?? Enumerable.Empty<ChatConnection>())
						await target.Send(text);
				}
				if (me == null && connection.Socket.State == WebSocketState.Open)
					await connection.Socket.CloseOutputAsync(WebSocketCloseStatus.PolicyViolation, "Unauthorized", CancellationToken.None);
			}
			catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is ObjectDisposedException)
			{
				// The client went away.
			}
			finally
			{
				lock (mStore)
				{
					if (me != null && mSockets.TryGetValue(me.Id, out var own))
						own.Remove(connection);
				}
				connection.Socket.Dispose();
			}
		}

		/// <summary>
		/// One whole text message, or null once the client closes.
		/// </summary>
		static async Task<string> Receive(WebSocket socket, CancellationToken stopping)
		{
			var buffer = new byte[8192];
			using (var message = new MemoryStream())
			{
				while (true)
				{
					var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), stopping);
					if (result.MessageType == WebSocketMessageType.Close)
					{
						if (socket.State == WebSocketState.CloseReceived)
							await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
						return null;
					}
					message.Write(buffer, 0, result.Count);
					if (result.EndOfMessage)
						return Encoding.UTF8.GetString(message.ToArray());
				}
			}
		}

		#endregion
	}
}
