// Stand-in for UnityEngine's PlayerPrefs (kept in a JSON file in persistentDataPath) and JsonUtility (fields to JSON and back).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	/// <summary>Saved ints, floats and strings; written to PlayerPrefs.json on Save and when the run ends.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;
		private static string file;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					Load();
				return values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value ?? "";
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void Save()
		{
			var all = new JsonObject();
			foreach (var pair in Values)
				all[pair.Key] = pair.Value is int i ? new JsonObject { ["int"] = i } : pair.Value is float f ? new JsonObject { ["float"] = f } : new JsonObject { ["string"] = (string)pair.Value };
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, all.ToJsonString());
		}

		/// <summary>Reads the file in the current persistentDataPath (nothing yet: empty).</summary>
		internal static void Load()
		{
			values = new Dictionary<string, object>();
			file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (File.Exists(file))
				foreach (var pair in JsonNode.Parse(File.ReadAllText(file)).AsObject())
					foreach (var typed in pair.Value.AsObject())
						values[pair.Key] = typed.Key == "int" ? typed.Value.GetValue<int>() : typed.Key == "float" ? typed.Value.GetValue<float>() : typed.Value.GetValue<string>();
		}

		/// <summary>Writes what was loaded or set (at the end of a run).</summary>
		internal static void Flush()
		{
			if (values != null)
				Save();
		}
	}

	/// <summary>
	/// JSON of the public and [SerializeField] fields (not [NonSerialized]) of plain classes and structs, with arrays,
	/// lists and nested [Serializable] values. Keeps no state, so it is safe on worker threads.
	/// </summary>
	public static class JsonUtility
	{
		public static string ToJson(object obj) => obj == null ? "" : Write(obj).ToJsonString();

		/// <summary>Sets the fields present in the JSON; the others keep their values.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite) => Read(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);

		private static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new Stack<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				chain.Push(t);
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
						yield return f;
				}
			}
		}

		/// <summary>The field types Unity serializes (engine object references are left out here).</summary>
		private static bool Serializable(Type t)
		{
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static JsonNode Write(object v)
		{
			if (v is null || v is string || v.GetType().IsPrimitive)
				return v is null ? null : JsonSerializer.SerializeToNode(v, v.GetType());
			if (v is Enum)
				return JsonValue.Create(Convert.ToInt64(v));
			if (v is IList list)
			{
				var array = new JsonArray();
				foreach (object x in list)
					array.Add(Write(x));
				return array;
			}
			var obj = new JsonObject();
			foreach (FieldInfo f in Fields(v.GetType()))
				if (Write(f.GetValue(v)) is JsonNode n)
					obj[f.Name] = n;
			return obj;
		}

		/// <summary>The value of the node as the type; objects fill the existing instance when there is one.</summary>
		private static object Read(JsonNode n, Type type, object existing)
		{
			if (n == null)
				return existing;
			if (type == typeof(string) || type.IsPrimitive)
				return n.Deserialize(type);
			if (type.IsEnum)
				return Enum.ToObject(type, n.GetValue<long>());
			if (typeof(IList).IsAssignableFrom(type))
			{
				Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
				foreach (JsonNode x in n.AsArray())
					list.Add(Read(x, item, null));
				if (!type.IsArray)
					return list;
				Array array = Array.CreateInstance(item, list.Count);
				list.CopyTo(array, 0);
				return array;
			}
			object target = existing ?? Activator.CreateInstance(type, true);
			foreach (FieldInfo f in Fields(type))
				if (n.AsObject().TryGetPropertyValue(f.Name, out JsonNode value))
					f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
			return target;
		}
	}
}
