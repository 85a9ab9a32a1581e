using System;
using System.IO;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Fields
{
	public class Attachment
	{
		public enum AttachmentTypeEnum
		{
			// https://en.wikipedia.org/wiki/Media_type

			[EnumMember(Value = "*/*")]
			None,

			[EnumMember(Value = "image/*")]
			Image,

			[EnumMember(Value = "video/*")]
			Video,

			[EnumMember(Value = "application/octet-stream")]
			File,
		}

		string _uid;
		public string Uid
		{
			get
			{
				return _uid;
			}
			set{
				_uid = value;
			}
		}

		/// <summary>
		/// True only when both Path and ContentType are non-empty; a Url alone does not count as an
		/// attached file.
		/// </summary>
		public bool HasFileAttached
		{
			get
			{
				return !String.IsNullOrEmpty(Path) && !String.IsNullOrEmpty(ContentType);
			}
		}

		public string Url { get; set; }
		public string Path { get; set; }
		public string ContentType { get; set; }

		public Attachment(){
			_uid = Guid.NewGuid().ToString();
		}

		public class Converter : JsonConverter
		{
			public override void WriteJson(JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
			{
				Attachment a = value as Attachment;

				// A value that is not an Attachment produces no output at all.
				if( a != null )
					serializer.Serialize( writer, "multipart://" + a.Uid );
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
			{
				string value = reader.Value as string;

				return new Attachment {
					Url = value,
				};
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(Attachment);
			}
		}
	}
}
