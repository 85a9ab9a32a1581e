/*
 * Names user types by the exact strings the JSON carries, which keep capitals and, for employed
 * and self-employed trainers, a namespaced form.
 */
namespace Brasalia.Core.Api.Models.Serialize.User
{
    using System.Runtime.Serialization;

    public enum UserTypeEnum
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "Client")]
        Client,

        [EnumMember(Value = "Trainer")]
        Trainer,

        [EnumMember(Value = "Manager")]
        Manager,

        /// <summary>
        /// The wire string keeps the :: separators, while the C# name drops them.
        /// </summary>
        [EnumMember(Value = "Users::Trainers::SelfEmployed")]
        UsersTrainersSelfEmployed,

        [EnumMember(Value = "Users::Trainers::Employed")]
        UsersTrainersEmployed,

        [EnumMember(Value = "IndependentTrainer")]
        IndependentTrainer,
    }
}
