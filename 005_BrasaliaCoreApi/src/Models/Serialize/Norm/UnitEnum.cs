/*
 * Names the units a norm is measured in, from time, distance, count and weight through body
 * measures to choice, text and compound numeric kinds, each with its snake_case wire string.
 */
namespace Brasalia.Core.Api.Models.Serialize.Norm
{
    using System.Runtime.Serialization;

    public enum UnitEnum
    {
        [EnumMember(Value = "none")]
        None,

        [EnumMember(Value = "time")]
        Time,

        [EnumMember(Value = "distance")]
        Distance,

        [EnumMember(Value = "count")]
        Count,

        [EnumMember(Value = "weight")]
        Weight,

        [EnumMember(Value = "blood_pressure")]
        BloodPressure,

        [EnumMember(Value = "body_weight")]
        BodyWeight,

        [EnumMember(Value = "body_height")]
        BodyHeight,

        [EnumMember(Value = "multiple_choice")]
        MultipleChoice,

        [EnumMember(Value = "binary_choice")]
        BinaryChoice,

        [EnumMember(Value = "free_text")]
        FreeText,

        [EnumMember(Value = "table_text")]
        TableText,

        [EnumMember(Value = "complex_numeric")]
        ComplexNumeric,

        /// <summary>
        /// YesNo is an alias with BinaryChoice's value 9 and no wire string, so code may use either
        /// name.
        /// </summary>
        YesNo = BinaryChoice,
    }
}
