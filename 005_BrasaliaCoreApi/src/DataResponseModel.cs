/*
 * Wraps the outcome of an API call: the parsed body, HTTP status, request URI, an error kind and
 * message, and server errors. Each constructor fills a different subset, and the other fields keep
 * their defaults.
 */
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Brasalia.Core.Api
{
    public class DataResponseModel<T> : IResponseObject where T : ResponseMessage
    {
        public T Data { get; }
        public Uri RequestUri { get; }

        public HttpStatusCode? HttpStatusCode { get; }
        /// <summary>
        /// True only for exactly 200. A 201 gives false, and so does the message-only constructor,
        /// which leaves the status null.
        /// </summary>
        public bool IsSuccessStatusCode => HttpStatusCode == System.Net.HttpStatusCode.OK;
        public string ErrorMessage { get; }
        public ResponseErrorType ErrorType { get; }

        [JsonProperty("errors")]
        public Index[] Errors { get; set; }

        public DataResponseModel(T data, HttpStatusCode statusCode, Uri requestUri)
        {
            Data = data;
            RequestUri = requestUri;
            HttpStatusCode = statusCode;
        }

        public DataResponseModel(string message, ResponseErrorType errorType, Uri requestUri)
        {
            ErrorType = errorType;
            ErrorMessage = message;
            RequestUri = requestUri;
        }



        /// <summary>
        /// data must not be null, because its Exception text is read straight away to fill
        /// ErrorMessage.
        /// </summary>
        public DataResponseModel(T data, HttpStatusCode statusCode, ResponseErrorType errorType, Uri requestUri)
        {
            Data = data;
            ErrorMessage = data.Exception;
            RequestUri = requestUri;
            HttpStatusCode = statusCode;
            ErrorType = errorType;

            // An empty errors array gets a single "Unknown error" entry, so callers have something
            // to show. A null array makes the ?. yield null, and null == false is false, so the
            // else branch copies the null.
            if (data.Errors?.Any() == false)
            {
                if (Errors == null)
                {
                    Errors = new[] { new Index { On = "Unknown error", Type = Index.TypeEnum.Failed } };
                }
            }
            else
            {
                Errors = data.Errors;
            }

        }

        public override string ToString()
        {
            string uri = null;
            if (RequestUri != null)
            {
                uri = RequestUri.Scheme + "://" + RequestUri.Host + RequestUri.AbsolutePath;
            }

            return $"[URL] {uri}\n" +
                $"[HttpStatus: {HttpStatusCode}] [ErrorType: {ErrorType}] [Message: {ErrorMessage}]\n";
        }
    }
}
