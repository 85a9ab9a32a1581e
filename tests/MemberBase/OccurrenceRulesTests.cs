using App.Platform.Api.JsonConverters;
using Member.Base.Api.Models.Occurrences;
using Member.Base.Utils;
using Newtonsoft.Json;
using Xunit;
using Action = Member.Base.Api.Models.Serialize.Occurrence.Action;

namespace Member.Tests.MemberBase
{
    public class OccurrenceRulesTests
    {
        static Member.Base.Api.Models.Serialize.Occurrence.Form Answer(string actions, string error) => JsonConvert.DeserializeObject<ActionResponse>(
            $"{{\"occurrence\":{{\"actions\":[\"{actions}\"],\"errors\":[{{\"on\":\"base\",\"type\":\"{error}\"}}]}}}}",
            new JsonSerializerSettings { Converters = { new TolerantEnumConverter() } }).Occurrence;

        // The server's first action is the one offered: a full class offers the wait list, a booking inside the window
        // is cancelled late (asked first); a refused join on a full class is retried on the wait list, one for want of
        // credits offers packages instead.
        [Fact]
        public void TheServersAnswerDecidesBookingTheWaitListAndLateCancelling()
        {
            var full = Answer("wait", "occurrence_attendees_count_violated_min");
            Assert.Equal(Action.Wait, Assert.Single(full.Actions));
            Assert.True(full.AttendeesCountViolated);
            Assert.False(full.Errors.IsCreditsRestricted());

            var noCredits = Answer("join", "not_enough_credits");
            Assert.Equal(Action.Join, Assert.Single(noCredits.Actions));
            Assert.False(noCredits.AttendeesCountViolated);
            Assert.True(noCredits.Errors.IsCreditsRestricted());

            Assert.Equal(Action.LateCancel, Assert.Single(Answer("late_cancel", "unknown").Actions));

            // An answer without an errors array is neither a full class nor short of credits.
            var bare = JsonConvert.DeserializeObject<ActionResponse>("{\"occurrence\":{}}").Occurrence;
            Assert.False(bare.AttendeesCountViolated);
            Assert.False(bare.Errors.IsCreditsRestricted());
        }
    }
}
