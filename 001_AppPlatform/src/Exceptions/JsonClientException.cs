/*
 * An exception built from an API response: its ErrorMessage becomes the message and its ToString()
 * becomes the AttachmentText, with the response itself kept in ResponseModel.
 */
using Brasalia.Core.Api;

namespace App.Platform.Exceptions
{
    public class JsonClientException : BaseException
    {
        public IResponseObject ResponseModel { get; }

        public JsonClientException(IResponseObject responseModel) : base(responseModel.ErrorMessage, responseModel.ToString())
        {
            ResponseModel = responseModel;
        }
    }
}
