/*
 * Sends JSON requests to the configured server and turns the responses into DataResponseModel
 * results. Calls flow from SendAsync through SendAsyncNew, optionally via a response cache in the
 * repository, into MakeRequest, which waits for connectivity and wraps ExecuteRequest in the retry
 * policy. ExecuteRequest puts the request into the query string, a JSON body or a multipart form
 * with attachment files, sends it and stores returned cookies. WrapResponse deserialises the body,
 * and failures are rethrown as JsonClientException. ConfigureClient builds the HttpClient,
 * handlers and retry policy together, and ResetClient rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Brasalia.Core.Api;
using ModernHttpClient;
using Newtonsoft.Json;
using Polly;
using Polly.Retry;
using App.Platform.Database;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Api.JsonConverters;
using App.Platform.Providers;
using App.Platform.Services;
using App.Platform.Services.DatabaseService;
using App.Platform.Services.PreferenceService;
using Brasalia.Core.Api.Fields;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace App.Platform.Api.Network
{
	public class ModernJsonClient : IServiceClient
	{
		#region Members

		/// <summary>
		/// Rebuilt together on each ConfigureClient call; the cookie handler is shared by the
		/// message handler, the Cookies property and UpdateCookies.
		/// </summary>
		private HttpClient _httpClient;
		private BrasaliaMessageHandler _httpHandler;
		private NativeCookieHandler _cookieHandler;
		private AsyncRetryPolicy<HttpResponseMessage> _retryPolicy;
		private readonly IConfiguration _configuration;
		/// <summary>
		/// One settings instance serialises requests, responses and cached blobs, so converter
		/// changes affect all three.
		/// </summary>
		private readonly JsonSerializerSettings _settings = new JsonSerializerSettings();
		private readonly IRepository _repository;
		private readonly ConnectivityService _connectivityService;

		#endregion

		#region Properties

		public Uri BaseUri { get; private set; }

		public List<Cookie> Cookies => _cookieHandler.Cookies;

		#endregion

		#region Constructors

		public ModernJsonClient(IConfiguration configuration)
		{
			_connectivityService = Resolver.Resolve<ConnectivityService>();
			_configuration = configuration;
			_repository = Resolver.Resolve<IRepository>();
			_settings.Converters.Add(new TolerantEnumConverter());
			_settings.Converters.Add(new Attachment.Converter());
			// Null properties are omitted, which also shapes the request JSON compared against the
			// cache.
			_settings.NullValueHandling = NullValueHandling.Ignore;
			// Must run after _configuration and _connectivityService are assigned, since it reads
			// the base URL and the retry predicate uses the service.
			ConfigureClient();
		}

		#endregion

		#region Configuration

		private void ConfigureClient(bool debug = false)
		{
			BaseUri = new Uri(_configuration.BaseUrl);
			_cookieHandler = new NativeCookieHandler();
			// Seeds platform and app_id cookies for the configured host before any request is
			// made.
			_cookieHandler.SetCookie(new Cookie("platform", Device.RuntimePlatform.ToLower(), "/", _configuration.BaseUri.Host) { HttpOnly = false });
			_cookieHandler.SetCookie(new Cookie("app_id", _configuration.App, "/", _configuration.BaseUri.Host) { HttpOnly = false });
			_httpHandler = new BrasaliaMessageHandler(GetAuthorizationToken, _cookieHandler);
			if (debug)
			{
				_httpHandler.Proxy = WebRequest.DefaultWebProxy;
			}

			_httpClient = new HttpClient(_httpHandler);
			// Retries transport exceptions and retry-worthy status codes three times, waiting 2, 4
			// and 8 seconds, so one call makes at most four attempts.
			_retryPolicy = Policy
				.Handle<HttpRequestException>()
				.Or<WebException>()
				.OrResult<HttpResponseMessage>(r => _connectivityService.HttpStatusCodesWorthRetrying.Contains(r.StatusCode))
				.WaitAndRetryAsync(3, retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)), (ex, timespan, attempt, context) => { });
		}

		private async Task<string> GetAuthorizationToken()
		{
			var preferences = Resolver.Resolve<IBasePreferences>();
			// Null when no RememberMe record is stored.
			return preferences.RememberMe?.BrasaliaToken;
		}

		public void ResetClient(bool debug = false)
		{
			// Stored cookies are dropped before rebuilding, so only the two seeded cookies survive
			// a reset.
			_cookieHandler?.DeleteCookies();
			ConfigureClient(debug);
		}

		#endregion

		#region Public API

		public string SerializeResponse(object response)
		{
			return JsonConvert.SerializeObject(response, Formatting.Indented, _settings);
		}

		public Task SendAsync(string path, HttpMethod method, CancellationTokenSource cts = null)
		{
			return SendAsync<ResponseMessage>(path, method, cts);
		}

		public async Task<DataResponseModel<TResultMessage>> SendAsync<TResultMessage>(string path, HttpMethod method, CancellationTokenSource cts = null)
			where TResultMessage : ResponseMessage
		{
			// IVoidMessage as the request type tells ExecuteRequest to skip serialisation and send
			// no body.
			return await SendAsyncNew<IVoidMessage, TResultMessage>(path, method, null, cts: cts);
		}

		public async Task<DataResponseModel<TResultMessage>> SendAsyncNew<TRequestMessage, TResultMessage>(string path, HttpMethod method, TRequestMessage requestMessage, CancellationTokenSource cts = null, bool cached = false)
			where TResultMessage : ResponseMessage
		{
			if (cached == true)
			{
				return await HandleCachedRequest<TRequestMessage, TResultMessage>(path, method, requestMessage, cts).ConfigureAwait(false);
			}

			// A factory lambda is passed so that each retry builds a new HttpRequestMessage, since
			// one message instance cannot be sent twice.
			return await MakeRequest<TResultMessage>(async () =>
			{
				return await ExecuteRequest(path, method, requestMessage, cts);
			}).ConfigureAwait(false);
		}

		public async Task<TResultMessage> SendAsync<TRequestMessage, TResultMessage>(string path, HttpMethod method, TRequestMessage requestMessage, CancellationTokenSource cts = null, bool cached = false)
			where TResultMessage : ResponseMessage
		{
			var model = await SendAsyncNew<TRequestMessage, TResultMessage>(path, method, requestMessage, cts, cached);
			return model.Data;
		}

		private async Task<DataResponseModel<TResultMessage>> HandleCachedRequest<TRequestMessage, TResultMessage>(string path, HttpMethod method, TRequestMessage requestMessage, CancellationTokenSource cts = null)
			where TResultMessage : ResponseMessage
		{
			var taskCompletionSource = new TaskCompletionSource<DataResponseModel<TResultMessage>>();
			DataResponseModel<TResultMessage> result = null;

			string queryJson = null;

			if (typeof(TRequestMessage) != typeof(IVoidMessage))
			{
				queryJson = JsonConvert.SerializeObject(requestMessage, _settings);
			}

			// Entries are keyed by path and reused only when the stored request JSON matches the
			// current one, which is null for parameterless calls.
			ETagEntity savedETagEntity = await _repository.GetAsync<ETagEntity>(path);
			if (savedETagEntity != null && savedETagEntity.RequestBlobbed == queryJson)
			{
				TResultMessage responseResult = JsonConvert.DeserializeObject<TResultMessage>(savedETagEntity.ResponseBlobbed, _settings);

				if (responseResult != null)
				{
					result = new DataResponseModel<TResultMessage>(responseResult, HttpStatusCode.OK, new Uri(BaseUri, path));
					// A cache hit is returned after a short delay, while the network request below
					// still runs and refreshes the stored entry.
					await Task.Delay(200);
				}
			}

			SendAsyncNew<TRequestMessage, TResultMessage>(path, method, requestMessage, cts).ContinueWith(async task =>
			{
				if (task.IsFaulted)
				{
					taskCompletionSource.TrySetException(task.Exception.InnerExceptions);
					return;
				}

				// Only successful responses are written to the store; unsuccessful ones are still
				// delivered to a waiting caller.
				if (task.Result.IsSuccessStatusCode)
				{
					string taskResultString = JsonConvert.SerializeObject(task.Result.Data, _settings);

					if (savedETagEntity == null)
					{
						savedETagEntity = new ETagEntity();
					}

					savedETagEntity.Url = path;
					savedETagEntity.RequestBlobbed = queryJson;
					savedETagEntity.ResponseBlobbed = taskResultString;

					try
					{
						await _repository.SaveAsync(savedETagEntity);
					}
					catch (Exception ex)
					{
						taskCompletionSource.TrySetException(ex);
						return;
					}
				}

				taskCompletionSource.SetResult(task.Result);
			});

			// With a cache hit the network outcome is not awaited here; otherwise the caller waits
			// for the network result or its exception.
			return result ?? await taskCompletionSource.Task;
		}

		private async Task<HttpResponseMessage> ExecuteRequest<TRequestMessage>(string path, HttpMethod method, TRequestMessage requestMessage, CancellationTokenSource cts)
		{
			HttpContent content = null;
			string json = null;
			string absPath = path;

			cts = cts ?? new CancellationTokenSource();
			// The 65-second cancellation applies to a caller's source as well as a new one; expiry
			// surfaces in MakeRequest as RequestExpired.
			cts.CancelAfter(TimeSpan.FromSeconds(65));

			if (typeof(TRequestMessage) != typeof(IVoidMessage))
			{
				json = JsonConvert.SerializeObject(requestMessage, _settings);

				if (method == HttpMethod.Get)
				{
					// GET requests carry their JSON in a url-encoded json query parameter, joined
					// with & when the path already has a query, e.g. "/a.json?x=1" becomes
					// "/a.json?x=1&json=...".
					absPath += (absPath.Contains("?") ? "&" : "?");
					absPath += "json=" + WebUtility.UrlEncode(json);
				}
				else
				{
					content = new StringContent(json, Encoding.UTF8, "application/json");
				}
			}

			Resolver.Resolve<ILoggingServiceProvider>().Debug($"Request::[{method}]::{BaseUri.OriginalString}{path}");
			var httpMessage = new HttpRequestMessage
			{
				RequestUri = new Uri(BaseUri, absPath),
				Content = content,
				Method = method
			};

			// When attachments exist, the multipart form replaces the JSON content, which then
			// travels inside it as one part.
			MultipartFormDataContent streamContent = CreateStreamContent(content, requestMessage);

			if (streamContent != null)
			{
				httpMessage.Content = streamContent;
			}

			HttpResponseMessage httpResult = await _httpClient.SendAsync(httpMessage, cts.Token);

			// Cookies are captured before returning so later attempts and calls send them; the
			// multipart parts, with their file streams, are disposed after sending.
			UpdateCookies(httpResult);
			streamContent?.ForEach(content => content.Dispose());

			return httpResult;
		}

		private async Task<DataResponseModel<TResultMessage>> MakeRequest<TResultMessage>(Func<Task<HttpResponseMessage>> loadingFunction)
			where TResultMessage : ResponseMessage
		{
			Uri requestUri = null;

			// Waits for connectivity once per MakeRequest call, not between retry-policy attempts;
			// it sits outside the try, so its failures are not wrapped.
			await _connectivityService.WaitInternetConnection();

			try
			{
				using (HttpResponseMessage httpResult = await _retryPolicy.ExecuteAsync(loadingFunction))
				{
					// A retry-worthy status left after all retries makes the client wait for the
					// server and start the whole sequence again, with no limit on repetitions.
					if (_connectivityService.HttpStatusCodesWorthRetrying.Contains(httpResult.StatusCode))
					{
						await _connectivityService.WaitingServerAvailability();
						return await MakeRequest<TResultMessage>(loadingFunction);
					}

					// Kept for the error wrappers; it stays null when sending itself throws.
					requestUri = httpResult.RequestMessage.RequestUri;
					return await WrapResponse<TResultMessage>(httpResult);
				}
			}
			catch (JsonSerializationException jex)
			{
				// Every catch ends in WrapError, which throws, so callers see a
				// JsonClientException carrying the error type rather than a returned model.
				return WrapError<TResultMessage>(jex, ResponseErrorType.ErrorEntity, requestUri);
			}
			catch (JsonReaderException jrex)
			{
				return WrapError<TResultMessage>(jrex, ResponseErrorType.ErrorEntity, requestUri);
			}
			catch (ObjectDisposedException odex)
			{
				return WrapError<TResultMessage>(odex, ResponseErrorType.RequestExpired, requestUri);
			}
			catch (TaskCanceledException tcex)
			{
				return WrapError<TResultMessage>(tcex, ResponseErrorType.RequestExpired, requestUri);
			}
			catch (Exception ex)
			{
				return WrapError<TResultMessage>(ex, ResponseErrorType.CommunicationError, requestUri);
			}
		}

		#endregion

		#region Utility Methods
		/// <summary>
		/// A multipart form is built whenever any attachment is found, yet only attachments with a
		/// file get a part; the JSON content, absent for GET, is added as a part named json.
		/// </summary>
		private MultipartFormDataContent CreateStreamContent<TRequestMessage>(HttpContent httpContent, TRequestMessage requestMessage)
		{
			MultipartFormDataContent multipartFormDataContent = null;

			var attachments = CollectAttachmentsForUpload(requestMessage);

			if (attachments.Count > 0)
			{
				multipartFormDataContent = new MultipartFormDataContent();
				foreach (var attachment in attachments.Where(attachment => attachment.HasFileAttached))
				{
					var fileStream = new BufferedStream(new FileStream(attachment.Path, FileMode.Open, FileAccess.Read, FileShare.Read));
					MediaTypeHeaderValue.TryParse(attachment.ContentType, out MediaTypeHeaderValue mediaTypeHeaderValue);
					var content = new StreamContent(fileStream)
					{
						Headers =
						{
							ContentType = mediaTypeHeaderValue,
							ContentDisposition = ContentDispositionHeaderValue.Parse("form-data; name=\"" + attachment.Uid + "\"; filename=\"" + attachment.Path + "\""),
						}
					};
					multipartFormDataContent.Add(content);
				}

				if (httpContent != null)
				{
					httpContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("form-data; name=\"json\"");
					multipartFormDataContent.Add(httpContent);
				}
			}

			return multipartFormDataContent;
		}

		private async Task<DataResponseModel<TRs>> WrapResponse<TRs>(HttpResponseMessage httpResponseMessage)
			where TRs : ResponseMessage
		{
			string responseString = await httpResponseMessage.Content.ReadAsStringAsync();
			HttpStatusCode statusCode = httpResponseMessage.StatusCode;
			Uri requestUri = httpResponseMessage.RequestMessage.RequestUri;

			Resolver.Resolve<ILoggingServiceProvider>().Debug($"[{httpResponseMessage.RequestMessage.Method}]::[{statusCode}]::{requestUri.Scheme}://{requestUri.Host}{requestUri.AbsolutePath}");

			// The body is deserialised for every status, so error payloads are read too; an empty
			// body gives a null message, hence the null-conditional checks.
			TRs responseMessage = JsonConvert.DeserializeObject<TRs>(responseString, _settings);
			DataResponseModel<TRs> responseModel;

			// Any status other than 200, 201 included, counts as non-OK; it is marked
			// ServerMessage only when the body carries exception text or errors.
			if (statusCode != HttpStatusCode.OK)
			{
				if (!string.IsNullOrEmpty(responseMessage?.Exception) || responseMessage?.Errors != null)
				{
					responseModel = new DataResponseModel<TRs>(responseMessage, statusCode, ResponseErrorType.ServerMessage, requestUri);
				}
				else
				{
					responseModel = new DataResponseModel<TRs>(responseMessage, statusCode, requestUri);
				}
			}
			else
			{
				responseModel = new DataResponseModel<TRs>(responseMessage, statusCode, requestUri);
			}

			return responseModel;
		}

		/// <summary>
		/// Logs and always throws; the return type lets the catch blocks in MakeRequest use it in a
		/// return statement.
		/// </summary>
		private DataResponseModel<TRs> WrapError<TRs>(Exception exception, ResponseErrorType status, Uri uri)
			where TRs : ResponseMessage
		{
			Resolver.Resolve<ILoggingServiceProvider>().Debug(exception);

			throw new JsonClientException(new DataResponseModel<TRs>(exception.Message, status, uri));
		}

		/// <summary>
		/// Walks the declared properties marked with JsonProperty, collecting Attachment values and
		/// recursing into every other value; a null value ends its branch with an empty list.
		/// </summary>
		private List<Attachment> CollectAttachmentsForUpload(object instance)
		{
			List<Attachment> attachments = new List<Attachment>();
			if (instance == null)
			{
				return attachments;
			}

			foreach (var property in instance.GetType().GetTypeInfo().DeclaredProperties)
			{
				if (property.GetCustomAttribute<JsonPropertyAttribute>() != null)
				{
					var value = property.GetValue(instance);
					if (value is Attachment attachment)
					{
						attachments.Add(attachment);
					}
					else
					{
						attachments.AddRange(CollectAttachmentsForUpload(value));
					}
				}
			}

			return attachments;
		}

		private void UpdateCookies(HttpResponseMessage response)
		{
			// The header name is compared case-insensitively, and only the first matching entry is
			// used.
			IEnumerable<string> cookies = response.Headers.FirstOrDefault(kvp => kvp.Key.ToUpper() == "SET-COOKIE").Value;
			if (cookies != null)
			{
				Uri uri = response.RequestMessage.RequestUri;
				// A temporary container parses each Set-Cookie string against the request URI, and
				// the parsed cookies are then copied into the shared cookie handler.
				CookieContainer container = new CookieContainer();

				foreach (var cookie in cookies)
				{
					container.SetCookies(uri, cookie);
				}

				foreach (Cookie cookie in container.GetCookies(uri))
				{
					if (cookie is Cookie serializedCookie)
					{
						_cookieHandler.SetCookie(serializedCookie);
					}
				}
			}
		}
		#endregion
	}
}
