/*
 * Converts enum values to and from JSON without throwing on unknown input. Reading accepts a
 * member name in any case, an EnumMember value or a defined integer. Anything else falls back to
 * null for nullable enums, or to a default member otherwise. Writing emits the member's EnumMember
 * value when one is set, else the member name.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace App.Platform.Api.JsonConverters
{
	public class TolerantEnumConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return (IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType).IsEnum;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var isNullable = IsNullableType(objectType);
			Type enumType = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;
			string[] names = Enum.GetNames(enumType);

			if (reader.TokenType == JsonToken.String)
			{
				string enumText = reader.Value?.ToString();

				if (!string.IsNullOrEmpty(enumText))
				{
					string match = names.FirstOrDefault(n => string.Equals(n, enumText, StringComparison.OrdinalIgnoreCase));
					if (match != null)
					{
						return Enum.Parse(enumType, match);
					}

					// When no name matches, members carrying an EnumMember attribute are searched,
					// so a value such as "in_progress" can map onto a member with a different
					// name.
					var matchEnumMember = enumType.GetMembers().FirstOrDefault(x => x.GetCustomAttributes(false).OfType<EnumMemberAttribute>().FirstOrDefault(n => string.Equals(n.Value, enumText, StringComparison.OrdinalIgnoreCase)) != null);
					if (matchEnumMember != null)
					{
						return Enum.Parse(enumType, matchEnumMember.Name);
					}
				}
			}
			else if(reader.TokenType == JsonToken.Integer)
			{
				var value = Convert.ToInt32(reader.Value);
				var values = ((int[])Enum.GetValues(enumType));
				// Integers are accepted only when they equal a defined value; 7 for an enum
				// defining 0 to 3 falls through to the fallback.
				if(values.Contains(value))
				{
					return Enum.Parse(enumType, value.ToString());
				}
			}

			// Every unmatched token ends here, JSON null and empty strings included: non-nullable
			// enums get a member named None if present, else the first name Enum.GetNames returns.
			if (!isNullable)
			{
				string match = names.FirstOrDefault(n => string.Equals(n, "None", StringComparison.OrdinalIgnoreCase));
				if (match == null)
				{
					match = names.First();
				}

				return Enum.Parse(enumType, match);
			}

			return null;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var valueString = value.ToString();
			var enumValue = value as Enum;

			if (enumValue != null)
			{
				var type = value.GetType();
				var enumType = IsNullableType(type) ? Nullable.GetUnderlyingType(type) : type;

				if (enumType != null)
				{
					var memInfo = enumType.GetMember(enumValue.ToString());
					if (memInfo.Length > 0)
					{
						valueString = memInfo[0].GetCustomAttributes(false).OfType<EnumMemberAttribute>().FirstOrDefault()?.Value ?? valueString;
					}
				}
			}

			writer.WriteValue(valueString);
		}

		private bool IsNullableType(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>);
		}
	}
}
