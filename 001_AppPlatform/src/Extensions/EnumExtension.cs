/*
 * Maps enum members to and from the string in each member's EnumMemberAttribute, by reflecting
 * over the enum's fields.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace App.Platform.Extensions
{
	public static class EnumExtension
	{
		public static string ToEnumString<T>(this T type) where T : Enum
		{
			var enumType = typeof(T);
			var name = Enum.GetName(enumType, type);
			// Single throws unless the member has exactly one EnumMemberAttribute.
			var enumMemberAttribute = ((EnumMemberAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(EnumMemberAttribute), true)).Single();
			return enumMemberAttribute.Value;
		}

		public static T ToEnum<T>(string str)
		{
			var enumType = typeof(T);

			foreach (var name in Enum.GetNames(enumType))
			{
				// Members are checked in declaration order, so a member without the attribute
				// throws before later members are tried.
				var enumMemberAttribute = ((EnumMemberAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(EnumMemberAttribute), true)).Single();
				if (enumMemberAttribute.Value == str)
				{
					return (T)Enum.Parse(enumType, name);
				}
			}
			// With no exact, case-sensitive match, the result is default(T).
			return default;
		}
	}
}
