/*
 * Describes what a response exposes: the request URI, an optional HTTP status, an error message
 * and type, and a settable array of error entries.
 */
using System;
using System.Net;
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Brasalia.Core.Api
{
    public interface IResponseObject
    {
        Uri RequestUri { get; }
        HttpStatusCode? HttpStatusCode { get; }
        string ErrorMessage { get; }
        ResponseErrorType ErrorType { get; }
        Index[] Errors { get; set; }
    }
}
