// Stand-in game server: builds the data package the client downloads (data.zip) from the repo's
// game data, Assets/Resources/Data/<TemplateType>.json. The client unzips data.zip into its
// persistent folder and SanguoXmlLoader reads data/<TemplateType>.txt with BinaryFormatter as a
// Dictionary<int, BaseTemplate> (the template's static "manager"); DataPack makes exactly those
// bytes, so the player can use Convert for its Resources import of Data/*.json as well.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;

namespace GameServer
{
	public static class DataPack
	{
		/// <summary>
		/// Language variants of one template file (TalkTemplate_CN, AnswerTemplate_TH...).
		/// </summary>
		static readonly string[] LanguageSuffixes = { "_CN", "_EN", "_TH" };

		/// <summary>
		/// Time stamp of every zip entry, so that the same data gives the same zip and CRC on
		/// every start (the client downloads again only when the CRC changes).
		/// </summary>
		public static readonly DateTimeOffset FixedTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

		/// <summary>
		/// The zip the client downloads: a "data/" folder entry (internalDecompress does not make
		/// parent folders) and one "data/NAME.txt" per convertible NAME.json of the folder, in
		/// name order.
		/// Files whose template type is not found are left out and reported on stderr.
		/// </summary>
		public static byte[] Build(string resourcesDataDir)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				zip.CreateEntry("data/").LastWriteTime = FixedTime;
				if (resourcesDataDir != null && Directory.Exists(resourcesDataDir))
				{
					string[] files = Directory.GetFiles(resourcesDataDir, "*.json");
					Array.Sort(files, StringComparer.Ordinal);
					foreach (string file in files)
					{
						byte[] bytes;
						try
						{
							bytes = Convert(file);
						}
						catch (Exception e)
						{
							Console.Error.WriteLine("[GameServer] data " + Path.GetFileName(file) + ": " + e.Message);
							continue;
						}
						if (bytes == null)
						{
							continue;
						}
						ZipArchiveEntry entry = zip.CreateEntry("data/" + Path.GetFileNameWithoutExtension(file) + ".txt");
						entry.LastWriteTime = FixedTime;
						using (Stream s = entry.Open())
						{
							s.Write(bytes, 0, bytes.Length);
						}
					}
				}
				else
				{
					Console.Error.WriteLine("[GameServer] no data folder: " + resourcesDataDir);
				}
			}
			return ms.ToArray();
		}

		/// <summary>
		/// The bytes SanguoXmlLoader.load reads for one NAME.json: the BinaryFormatter form of a
		/// Dictionary&lt;int, BaseTemplate&gt; keyed by sid, each template filled from one JSON
		/// object (keys are field names) and then post-processed. Null when no template type
		/// NAME (less a language suffix) is loaded.
		/// </summary>
		public static byte[] Convert(string jsonPath)
		{
			string name = Path.GetFileNameWithoutExtension(jsonPath);
			Type type = FindTemplateType(name);
			if (type == null)
			{
				Console.Error.WriteLine("[GameServer] no template type for " + name);
				return null;
			}
			Type baseType = type;
			while (baseType.BaseType != null && baseType.BaseType != typeof(object))
			{
				baseType = baseType.BaseType;
			}
			IDictionary dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(int), baseType));
			MethodInfo post = type.GetMethod("postProcess", Type.EmptyTypes);
			foreach (KeyValuePair<string, JsonElement> row in ReadRows(jsonPath))
			{
				object template = Activator.CreateInstance(type);
				foreach (JsonProperty p in row.Value.EnumerateObject())
				{
					FieldInfo fi = type.GetField(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					if (fi == null || fi.IsInitOnly)
					{
						continue;
					}
					object value = ToValue(p.Value, fi.FieldType);
					if (value != null || !fi.FieldType.IsValueType)
					{
						fi.SetValue(template, value);
					}
				}
				FieldInfo sidField = type.GetField("sid");
				int sid = (int)sidField.GetValue(template);
				int keySid;
				if (!row.Value.TryGetProperty("sid", out _) && int.TryParse(row.Key, out keySid))
				{
					sid = keySid;
					sidField.SetValue(template, sid);
				}
				if (post != null)
				{
					try
					{
						post.Invoke(template, null);
					}
					catch (TargetInvocationException e)
					{
						Console.Error.WriteLine("[GameServer] " + name + " sid " + sid + " postProcess: " + e.InnerException.Message);
					}
				}
				dict[sid] = template;
			}
			MemoryStream ms = new MemoryStream();
#pragma warning disable SYSLIB0011
			new BinaryFormatter().Serialize(ms, dict);
#pragma warning restore SYSLIB0011
			return ms.ToArray();
		}

		/// <summary>
		/// The rows of a data file: a JSON array of objects, or an object of objects keyed by
		/// sid. The key is the array index or the object key.
		/// </summary>
		public static List<KeyValuePair<string, JsonElement>> ReadRows(string jsonPath)
		{
			List<KeyValuePair<string, JsonElement>> rows = new List<KeyValuePair<string, JsonElement>>();
			if (!File.Exists(jsonPath))
			{
				return rows;
			}
			JsonElement root;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(jsonPath), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
			{
				root = doc.RootElement.Clone();
			}
			if (root.ValueKind == JsonValueKind.Array)
			{
				int i = 0;
				foreach (JsonElement e in root.EnumerateArray())
				{
					if (e.ValueKind == JsonValueKind.Object) rows.Add(new KeyValuePair<string, JsonElement>((i).ToString(), e));
					i++;
				}
			}
			else if (root.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in root.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.Object) rows.Add(new KeyValuePair<string, JsonElement>(p.Name, p.Value));
				}
			}
			return rows;
		}

		/// <summary>
		/// The template class NAME (or NAME less a language suffix) of the game assembly
		/// (Assembly-CSharp), when that assembly is loaded or loadable.
		/// </summary>
		public static Type FindTemplateType(string name)
		{
			Assembly game = GameAssembly();
			if (game == null)
			{
				return null;
			}
			Type t = game.GetType(name);
			if (t == null)
			{
				foreach (string suffix in LanguageSuffixes)
				{
					if (name.EndsWith(suffix, StringComparison.Ordinal))
					{
						t = game.GetType(name.Substring(0, name.Length - suffix.Length));
					}
				}
			}
			if (t == null || t.IsAbstract || t.GetField("manager", BindingFlags.Public | BindingFlags.Static) == null)
			{
				return null;
			}
			return t;
		}

		static Assembly GameAssembly()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.GetName().Name == "Assembly-CSharp") return a;
			}
			try
			{
				return Assembly.Load(new AssemblyName("Assembly-CSharp"));
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// A JSON value as a field of the given type. Numbers may come as strings and the other
		/// way round; an array field takes a JSON array or a string list (',' between items,
		/// ';' between the rows of an array of arrays). Null for a value that does not fit.
		/// </summary>
		static object ToValue(JsonElement e, Type t)
		{
			if (e.ValueKind == JsonValueKind.Null)
			{
				return null;
			}
			if (e.ValueKind == JsonValueKind.Array && (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				List<object> items = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) items.Add(ToValue(x, et));
				return MakeList(t, et, items);
			}
			if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
			{
				return t == typeof(string) ? (e.GetBoolean() ? "1" : "0") : FromText(e.GetBoolean() ? "1" : "0", t);
			}
			return FromText(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), t);
		}

		static object MakeList(Type t, Type et, List<object> items)
		{
			if (t.IsArray)
			{
				Array arr = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					if (items[i] != null) arr.SetValue(items[i], i);
				}
				return arr;
			}
			IList list = (IList)Activator.CreateInstance(t);
			foreach (object o in items) list.Add(o);
			return list;
		}

		static object FromText(string text, Type t)
		{
			if (t == typeof(string))
			{
				return text;
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				List<object> items = new List<object>();
				if (text.Length > 0)
				{
					char sep = et.IsArray ? ';' : ',';
					foreach (string part in text.Split(sep)) items.Add(FromText(part, et));
				}
				return MakeList(t, et, items);
			}
			text = text.Trim();
			CultureInfo inv = CultureInfo.InvariantCulture;
			try
			{
				if (t.IsEnum)
				{
					long n;
					if (long.TryParse(text, NumberStyles.Integer, inv, out n)) return Enum.ToObject(t, n);
					return Enum.Parse(t, text);
				}
				if (t == typeof(bool)) return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
				if (t == typeof(int)) return text.Length == 0 ? 0 : (int)double.Parse(text, inv);
				if (t == typeof(long)) return text.Length == 0 ? 0L : long.Parse(text, inv);
				if (t == typeof(short)) return text.Length == 0 ? (short)0 : short.Parse(text, inv);
				if (t == typeof(byte)) return text.Length == 0 ? (byte)0 : byte.Parse(text, inv);
				if (t == typeof(float)) return text.Length == 0 ? 0f : float.Parse(text, inv);
				if (t == typeof(double)) return text.Length == 0 ? 0d : double.Parse(text, inv);
			}
			catch (Exception)
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// The data folder of the repo: Assets/Resources/Data found from the working folder or
		/// the program's folder upwards.
		/// </summary>
		public static string FindDataDir()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				DirectoryInfo d = new DirectoryInfo(start);
				while (d != null)
				{
					string p = Path.Combine(d.FullName, "Assets", "Resources", "Data");
					if (Directory.Exists(p) || Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
					{
						return p;
					}
					d = d.Parent;
				}
			}
			return null;
		}
	}
}
