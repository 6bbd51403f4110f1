/*
 * Loads every table model and then the save file at startup, keeps the loaded SaveData as the live
 * instance in StatusHolder, and writes it back as JSON. Awake starts loadAll, which runs each
 * model's loading coroutines to their end, one model per frame. Only after all of them does it
 * read save.json and set SaveDataLoaded. Writes go through writeLive and writeFile, which skip
 * text equal to the last text read or written. They run every five seconds of unscaled time, on
 * pause, on quit, and after a successful cloud load. ToJson and FromJson map Save_Raw's declared
 * fields by reflection through toJsonValue and fromJsonValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using HDModel;
using UnityEngine;

namespace WELRIRIO
{
	/// Loads every table model, then the save, and writes the save.
	///
	/// The save is one file, <Application.persistentDataPath>/save.json (UTF-8): one JSON object
	/// keyed by Save_Raw's field names, plus "_version". Values: numbers, bools and strings as they are;
	/// DateTime as invariant round-trip text ("o"); Save_SerializeObject fields as their Serialize()
	/// string; lists as JSON lists of the same. Unknown keys are ignored on load, missing keys keep
	/// the values of a new SaveData.
	public class DataManager : DataManagerBase
	{
		public const string SaveFileName = "save.json";
		public const int SaveFormatVersion = 1;
		private const float AutosaveSeconds = 5f;

		/// <summary>
		/// writeLive compares this by reference with the StatusHolder instance to tell its own save
		/// from one set elsewhere.
		/// </summary>
		private WELRIRIO.SaveData loaded;   // the save this manager put into StatusHolder<SaveData>
		/// <summary>
		/// The file's text as last read or written. The same text is not written again.
		/// </summary>
		private string lastWritten;
		private float autosaveTimer;

		public static string SavePath
		{
			get
			{
				string folder = Application.persistentDataPath;
				// Falls back to the working folder when persistentDataPath is empty.
				if (string.IsNullOrEmpty(folder))
					folder = ".";
				return Path.Combine(folder, SaveFileName);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			StartCoroutine(loadAll());
		}

		private IEnumerator loadAll()
		{
			// The save is read only after every table has been parsed, and IsLoadCompleted turns
			// true before SaveDataLoaded does.
			foreach (IModelBase model in RefTable.GetModelInstances())
			{
				drain(model.loadDataFile());
				drain(model.parseData());
				yield return null;
			}
			IsLoadCompleted = true;

			WELRIRIO.SaveData sd = readSaveFile();
			loaded = sd;
			StatusHolder<WELRIRIO.SaveData>.SetInstance(sd);
			SaveDataLoaded = true;
		}

		/// Runs a loading coroutine to its end; an exception is logged and ends it.
		private static void drain(IEnumerator e)
		{
			try
			{
				// Runs synchronously. A yielded IEnumerator is drained in place, and any other
				// yielded value is skipped without waiting. Each nested drain catches its own
				// exception, so a failing nested step is logged and the outer one goes on.
				while (e != null && e.MoveNext())
				{
					IEnumerator nested = e.Current as IEnumerator;
					if (nested != null)
						drain(nested);
				}
			}
			catch (Exception ex)
			{
				Debug.LogWarning("DataManager: loading a table failed: " + ex);
			}
		}

		private WELRIRIO.SaveData readSaveFile()
		{
			string path = SavePath;
			if (File.Exists(path))
			{
				try
				{
					string text = File.ReadAllText(path, Encoding.UTF8);
					WELRIRIO.SaveData sd = FromJson(text);
					if (sd != null)
					{
						// Remembering the read text lets the first autosave skip writing when
						// nothing has changed.
						lastWritten = text;
						return sd;
					}
				}
				catch (Exception ex)
				{
					Debug.LogWarning("DataManager: reading the save failed: " + ex.Message);
				}
				// Reached when the file is unreadable or is not a JSON object, and the copy
				// overwrites an earlier .bad file. A missing file just gives a new SaveData.
				try { File.Copy(path, path + ".bad", true); } catch (Exception) { }   // kept: a new save is written over path
			}
			return new WELRIRIO.SaveData();
		}

		// ---- writing

		/// SaveData.SaveAllDataNow: writes the live save if a data manager has loaded it.
		public static void SaveNow()
		{
			// Instance comes from DataManagerBase. If it is another subclass or null, nothing is
			// written.
			DataManager dm = Instance as DataManager;
			if (dm != null)
				dm.writeLive();
		}

		private void writeLive()
		{
			// Nothing is written before loadAll has finished, so an early pause or quit cannot put
			// a new empty save over the file.
			if (!SaveDataLoaded || loaded == null)
				return;
			// After StatusHolder<SaveData>.RemoveInstance the live object is no longer the loaded one: never write that.
			if (!StatusHolder<WELRIRIO.SaveData>.HasInstance || !ReferenceEquals(StatusHolder<WELRIRIO.SaveData>.Instance, loaded))
				return;
			writeFile(ToJson(loaded, Version()));
		}

		private void writeFile(string text)
		{
			// Compares the whole text. lastWritten changes only after a successful write, so a
			// failed write is tried again on the next autosave.
			if (text == lastWritten)
				return;
			try
			{
				string path = SavePath;
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				// Writes UTF-8 without a byte order mark.
				File.WriteAllText(path, text, new UTF8Encoding(false));
				lastWritten = text;
			}
			catch (Exception ex)
			{
				Debug.LogWarning("DataManager: writing the save failed: " + ex.Message);
			}
		}

		private void autosave()
		{
			// Skipped while a cloud load is being applied. LoadResult writes the file itself once
			// it has the new save.
			if (IsApplyingCloudLoad)
				return;
			writeLive();
		}

		private void Update()
		{
			// Unscaled time keeps the five-second period independent of Time.timeScale. The timer
			// restarts at zero, dropping any overshoot.
			autosaveTimer += Time.unscaledDeltaTime;
			if (autosaveTimer >= AutosaveSeconds)
			{
				autosaveTimer = 0f;
				autosave();
			}
		}

		private void OnApplicationPause(bool paused)
		{
			// Writes only when going to the background; resuming writes nothing.
			if (paused)
				autosave();
		}

		private void OnApplicationQuit()
		{
			autosave();
		}

		// ---- DataManagerBase

		public override int Version()
		{
			return SaveFormatVersion;
		}

		public override void SaveData(Stream stream, int version)
		{
			// Serializes whatever SaveData StatusHolder holds now, with the version the caller
			// asks for. The stream is written but not closed here.
			byte[] bytes = new UTF8Encoding(false).GetBytes(ToJson(StatusHolder<WELRIRIO.SaveData>.Instance, version));
			stream.Write(bytes, 0, bytes.Length);
		}

		public override void LoadResult(CloudSaveResult result, byte[] data)
		{
			// Only a successful load with data replaces the save. A download that cannot be read,
			// or is not a JSON object, leaves everything as it was.
			if (result != CloudSaveResult.LoadSuccess || data == null)
				return;
			WELRIRIO.SaveData sd = null;
			try
			{
				sd = FromJson(Encoding.UTF8.GetString(data));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("DataManager: the downloaded save is unreadable: " + ex.Message);
			}
			if (sd == null)
				return;

			// The download becomes both the live and the loaded save, and goes straight to disk.
			loaded = sd;
			StatusHolder<WELRIRIO.SaveData>.SetInstance(sd);
			SaveDataLoaded = true;
			writeFile(ToJson(sd, Version()));
		}

		public override string GetSavedData()
		{
			return ToJson(StatusHolder<WELRIRIO.SaveData>.Instance, Version());
		}

		// ---- format

		private static List<FieldInfo> saveFields;

		private static List<FieldInfo> SaveFields
		{
			get
			{
				if (saveFields == null)
				{
					saveFields = new List<FieldInfo>();
					// Takes only the fields declared on Save_Raw itself, public or not.
					foreach (FieldInfo f in typeof(Save_Raw).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Names containing '<' are left out, so only fields with plain names
						// become keys.
						if (!f.Name.Contains("<"))
							saveFields.Add(f);
					}
				}
				return saveFields;
			}
		}

		public static string ToJson(WELRIRIO.SaveData sd, int version)
		{
			var dict = new Dictionary<string, object>();
			// "_version" is written, but FromJson does not read it.
			dict.Add("_version", version);
			foreach (FieldInfo f in SaveFields)
			{
				try
				{
					object value;
					// Values that toJsonValue cannot map are left out of the object. A field that
					// throws is logged and skipped, so one bad field does not lose the rest.
					if (toJsonValue(f.GetValue(sd), out value))
						dict[f.Name] = value;
				}
				catch (Exception ex)
				{
					Debug.LogWarning("DataManager: cannot save " + f.Name + ": " + ex.Message);
				}
			}
			return ANMiniJSON.Json.Serialize(dict);
		}

		/// A save from its JSON text, null if the text is no JSON object.
		public static WELRIRIO.SaveData FromJson(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			var dict = ANMiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
			if (dict == null)
				return null;

			var sd = new WELRIRIO.SaveData();
			foreach (FieldInfo f in SaveFields)
			{
				object json;
				// Only keys named after fields are read. Missing or unmappable ones keep the new
				// SaveData's values.
				if (!dict.TryGetValue(f.Name, out json))
					continue;
				try
				{
					object value;
					if (fromJsonValue(json, f.FieldType, out value))
						f.SetValue(sd, value);
				}
				catch (Exception ex)
				{
					Debug.LogWarning("DataManager: cannot load " + f.Name + ": " + ex.Message);
				}
			}
			return sd;
		}

		private static bool toJsonValue(object v, out object result)
		{
			result = null;
			// A null value is written as JSON null.
			if (v == null)
				return true;
			// Other numeric types such as double or decimal, and enums, fall through to false and
			// are not saved.
			if (v is string || v is bool || v is int || v is long || v is float)
			{
				result = v;
				return true;
			}
			if (v is DateTime)
			{
				// The "o" round-trip format keeps the DateTime's Kind, which fromJsonValue reads
				// back with RoundtripKind.
				result = ((DateTime)v).ToString("o", CultureInfo.InvariantCulture);
				return true;
			}
			Save_SerializeObject so = v as Save_SerializeObject;
			if (so != null)
			{
				result = so.Serialize();
				return true;
			}
			IList list = v as IList;
			if (list != null)
			{
				var items = new List<object>();
				foreach (object item in list)
				{
					object r;
					// List elements that cannot be mapped are dropped, so the saved list can be
					// shorter than the field's.
					if (toJsonValue(item, out r))
						items.Add(r);
				}
				result = items;
				return true;
			}
			return false;
		}

		private static bool fromJsonValue(object json, Type type, out object result)
		{
			result = null;
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (json == null)
				return type == typeof(string);   // null keeps the new save's default for everything else

			if (type == typeof(string)) { result = json.ToString(); return true; }
			// Convert with the invariant culture accepts whatever numeric type the parser
			// returned, and numeric strings. Convert.ToInt32 rounds a fractional value to the
			// nearest even integer, so 2.5 gives 2. An out-of-range value throws, and the field
			// keeps its default.
			if (type == typeof(int)) { result = Convert.ToInt32(json, inv); return true; }
			if (type == typeof(long)) { result = Convert.ToInt64(json, inv); return true; }
			if (type == typeof(float)) { result = Convert.ToSingle(json, inv); return true; }
			if (type == typeof(bool)) { result = Convert.ToBoolean(json, inv); return true; }
			if (type == typeof(DateTime))
			{
				result = DateTime.Parse(json.ToString(), inv, DateTimeStyles.RoundtripKind);
				return true;
			}
			if (typeof(Save_SerializeObject).IsAssignableFrom(type))
			{
				// Needs a public parameterless constructor on the field's type.
				var so = (Save_SerializeObject)Activator.CreateInstance(type);
				so.DeserializeFrom(json.ToString());
				result = so;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var items = json as List<object>;
				// A JSON value that is not a list makes the field keep its default.
				if (items == null)
					return false;
				Type elem = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in items)
				{
					try
					{
						object r;
						// Converts each element on its own. One that throws is logged and skipped.
						if (fromJsonValue(item, elem, out r))
							list.Add(r);
					}
					catch (Exception ex)
					{
						Debug.LogWarning("DataManager: skipped a list element: " + ex.Message);
					}
				}
				result = list;
				return true;
			}
			return false;
		}
	}
}
