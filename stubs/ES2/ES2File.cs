// Stand-in for Easy Save 2's file handling (namespace ES2Internal): one JSON object per file, tag -> value.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace ES2Internal
{
	public class ES2File
	{
		public string path;
		public string tag = "";

		private static JsonSerializerOptions options;

		public ES2File(string identifier, ES2Settings settings)
		{
			string file = identifier;
			int q = identifier.IndexOf('?');
			if (q >= 0)
			{
				file = identifier.Substring(0, q);
				foreach (string param in identifier.Substring(q + 1).Split('&'))
				{
					if (param.StartsWith("tag="))
						tag = param.Substring(4);
				}
			}
			else if (settings != null && !string.IsNullOrEmpty(settings.tag))
			{
				tag = settings.tag;
			}
			path = Path.IsPathRooted(file) ? file : Path.Combine(Application.persistentDataPath, file);
		}

		public Dictionary<string, string> Read()
		{
			Dictionary<string, string> tags = new Dictionary<string, string>();
			if (!File.Exists(path))
				return tags;
			string text = File.ReadAllText(path);
			if (text.Trim().Length == 0)
				return tags;
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					tags[p.Name] = p.Value.GetRawText();
			}
			return tags;
		}

		public void Write(Dictionary<string, string> tags)
		{
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					writer.WriteStartObject();
					foreach (KeyValuePair<string, string> pair in tags)
					{
						writer.WritePropertyName(pair.Key);
						writer.WriteRawValue(pair.Value);
					}
					writer.WriteEndObject();
				}
				File.WriteAllBytes(path, stream.ToArray());
			}
		}

		public static string Serialize<T>(T value)
		{
			return JsonSerializer.Serialize(value, Options);
		}

		public static T Deserialize<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, Options);
		}

		// public fields and read-write properties, as Unity would serialize them: no [NonSerialized] members,
		// no references to engine objects
		static JsonSerializerOptions Options
		{
			get
			{
				if (options == null)
				{
					DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
					resolver.Modifiers.Add(SkipUnsaved);
					options = new JsonSerializerOptions();
					options.IncludeFields = true;
					options.IgnoreReadOnlyProperties = true;
					options.TypeInfoResolver = resolver;
				}
				return options;
			}
		}

		static void SkipUnsaved(JsonTypeInfo typeInfo)
		{
			if (typeInfo.Kind != JsonTypeInfoKind.Object)
				return;
			for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
			{
				JsonPropertyInfo p = typeInfo.Properties[i];
				MemberInfo member = p.AttributeProvider as MemberInfo;
				bool nonSerialized = member != null && member.IsDefined(typeof(NonSerializedAttribute), true);
				if (nonSerialized || typeof(UnityEngine.Object).IsAssignableFrom(p.PropertyType))
					typeInfo.Properties.RemoveAt(i);
			}
		}
	}
}
