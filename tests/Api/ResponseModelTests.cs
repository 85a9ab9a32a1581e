/*
 * Unit tests of two API model pieces. An error response whose error array is empty still exposes
 * exactly one "Unknown error", and its printed form leaves out the request's query string. The
 * attachment JSON converter writes a multipart reference when sending but reads a plain URL back
 * as a link with no file.
 */
using System;
using System.Net;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using Xunit;
using Error = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Member.Tests.Api
{
    public class ResponseModelTests
    {
        [Fact]
        public void AnErrorAnswerWithNoErrorsGetsOneUnknownError()
        {
            // The array is empty rather than null, and the status is 400, so the model has nothing
            // to report and must supply its own single error.
            var body = new ResponseMessage { Errors = new Error[0] };
            var answer = new DataResponseModel<ResponseMessage>(body, HttpStatusCode.BadRequest, ResponseErrorType.None, new Uri("http://127.0.0.1/x.json?json=%7B%7D"));

            Assert.False(answer.IsSuccessStatusCode);
            Assert.Equal("Unknown error", Assert.Single(answer.Errors).On);
            // The request URI carries an encoded JSON query, and ToString must not reveal the
            // json= parameter.
            Assert.DoesNotContain("json=", answer.ToString());
        }

        [Fact]
        public void AnAttachmentIsSentAsItsMultipartNameAndReadBackAsAUrl()
        {
            var attachment = new Attachment { Path = "/tmp/a.png", ContentType = "image/png" };
            var converter = new Attachment.Converter();

            // Serializing writes a JSON string made of the multipart scheme and the attachment's
            // Uid, not the local path.
            Assert.Equal($"\"multipart://{attachment.Uid}\"", JsonConvert.SerializeObject(attachment, converter));
            var read = JsonConvert.DeserializeObject<Attachment>("\"http://127.0.0.1/a.png\"", converter);
            Assert.Equal("http://127.0.0.1/a.png", read.Url);
            Assert.False(read.HasFileAttached);
        }
    }
}
