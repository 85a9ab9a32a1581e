using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Fields.Metadata;
using Brasalia.Core.Api.Models.Exceptions;
using Brasalia.Core.Api.Models.Validators;
using Newtonsoft.Json;
using SQLite;
using Brasalia.Core.Shared.Settings;

using Brasalia.Core.Models.Dictionaries;
using Brasalia.Core.Shared.Extensions;

namespace Brasalia.Core.Api.Models.Serialize.Confirmation
{
    /// <summary>
    /// Flattened confirmation kind worked out from Type and ConfirmationType. Invalid is first, so
    /// it is the default value 0.
    /// </summary>
    public enum ActualConfirmationTypeEnum
    {
        Invalid,

        Induction,

        TermsAndConditions,

        TemporaryPassword,

        MemberPin,

        HealthCommitmentStatement,

        HomeLocation,

        ImageSlides,

        Questionnaire
    }
}
