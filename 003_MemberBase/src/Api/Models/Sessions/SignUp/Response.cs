/*
 * Reads the sign-up reply, whose user object carries an array of error entries. The alias points
 * Index at the core error model's Index type, so the short name Errors uses is unambiguous.
 */
using System;
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;
namespace Member.Base.Api.Models.Sessions.SignUp
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("user")]
        public UserHash User { get; set; }

        public class UserHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("errors")]
            public Index[] Errors { get; set; }
        }
    }
}
