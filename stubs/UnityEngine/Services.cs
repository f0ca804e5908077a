// Stand-in for the engine's JsonUtility (handed to Newtonsoft.Json, with the engine's field rules),
// UnityWebRequest (a real HTTP GET) and the Android bridge (AndroidJavaClass/AndroidJavaObject),
// which answers the calls the game makes with a device whose folders lie under the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	/// <summary>
	/// Public and [SerializeField] fields, base classes' too, of serializable types; no properties,
	/// no [NonSerialized]. OnBeforeSerialize runs before writing, OnAfterDeserialize after reading.
	/// </summary>
	public static class JsonUtility
	{
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var list = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsInitOnly) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!Runtime.IsSerializableType(f.FieldType)) continue;
						list.Add(f);
					}
				}
				return list;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var c = base.CreateObjectContract(objectType);
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					c.OnSerializingCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return c;
			}
		}

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			NullValueHandling = NullValueHandling.Include,
		};

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, Formatting.None, s_Settings);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			return JsonConvert.DeserializeObject<T>(json, s_Settings);
		}

		/// <summary>Fields the JSON names are replaced; the others keep their values. OnAfterDeserialize runs once.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
		}
	}

	// ---------------------------------------------------------------- Android

	/// <summary>
	/// A Java object of the stand-in device: the activity, its files, the build version, the
	/// environment and the secure settings, answering the calls the game makes.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		const int SdkLevel = 28;
		protected readonly string m_ClassName;
		readonly string m_Path;

		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
		AndroidJavaObject(string className, string path) { m_ClassName = className; m_Path = path; }

		static string DeviceDir(string sub)
		{
			return Path.Combine(Application.persistentDataPath, sub);
		}

		public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, args); }
		public void Call(string methodName, params object[] args) { Answer(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Answer(methodName, args); }
		public T Get<T>(string fieldName) { return (T)Answer(fieldName, null); }
		public T GetStatic<T>(string fieldName) { return (T)Answer(fieldName, null); }

		object Answer(string member, object[] args)
		{
			switch (m_ClassName + "." + member)
			{
				case "android.os.Build$VERSION.SDK_INT": return SdkLevel;
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getApplicationInfo": return new AndroidJavaObject("android.content.pm.ApplicationInfo");
				case "android.content.pm.ApplicationInfo.targetSdkVersion": return SdkLevel;
				case "android.app.Activity.getFilesDir": return new AndroidJavaObject("java.io.File", DeviceDir("files"));
				case "android.app.Activity.getCacheDir": return new AndroidJavaObject("java.io.File", DeviceDir("cache"));
				case "android.app.Activity.getExternalFilesDir": return new AndroidJavaObject("java.io.File", DeviceDir(Path.Combine("external", "files")));
				case "android.app.Activity.getExternalCacheDir": return new AndroidJavaObject("java.io.File", DeviceDir(Path.Combine("external", "cache")));
				case "java.io.File.getAbsolutePath":
					Directory.CreateDirectory(m_Path);
					return m_Path;
				case "android.app.Activity.checkSelfPermission": return 0;
				case "android.app.Activity.getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.checkPermission": return 0;
				case "android.os.Environment.getExternalStorageState": return "mounted";
				case "android.app.Activity.getContentResolver": return new AndroidJavaObject("android.content.ContentResolver");
				case "android.provider.Settings$Secure.getString":
					return args != null && args.Length > 1 && (string)args[1] == "android_id" ? AndroidId() : null;
			}
			throw new Exception("java.lang.NoSuchMethodError: " + m_ClassName + "." + member);
		}

		/// <summary>A 16-digit hex id, kept in the data folder once made.</summary>
		static string AndroidId()
		{
			string file = Path.Combine(Application.persistentDataPath, "android_id");
			if (!File.Exists(file))
				File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
			return File.ReadAllText(file).Trim();
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] m_Data = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Data); } }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	/// <summary>
	/// SendWebRequest makes a real HTTP GET (10 s timeout) and waits for it, so the simulated clock
	/// does not run on while the answer is on its way; the operation it returns is done. While the
	/// environment variable GAME_NETWORK is "off" the device has no network and every request fails so.
	/// </summary>
	public class UnityWebRequest
	{
		readonly string m_Url;
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public DownloadHandler downloadHandler { get; private set; }

		UnityWebRequest(string url) { m_Url = url; downloadHandler = new DownloadHandler(); }

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			try
			{
				if (Environment.GetEnvironmentVariable("GAME_NETWORK") == "off")
					throw new WebException("Cannot resolve destination host", WebExceptionStatus.NameResolutionFailure);
				var req = (HttpWebRequest)WebRequest.Create(m_Url);
				req.Timeout = 10000;
				req.Proxy = null;
				using (var resp = (HttpWebResponse)req.GetResponse())
					Read(resp);
			}
			catch (WebException e)
			{
				var resp = e.Response as HttpWebResponse;
				if (resp != null)
				{
					using (resp) Read(resp);
				}
				else
				{
					isNetworkError = true;
					error = e.Message;
				}
			}
			catch (Exception e) when (e is UriFormatException || e is NotSupportedException || e is ArgumentNullException)
			{
				isNetworkError = true;
				error = e.Message;
			}
			return new UnityWebRequestAsyncOperation { isDone = true };
		}

		void Read(HttpWebResponse resp)
		{
			using (var s = resp.GetResponseStream())
			using (var ms = new MemoryStream())
			{
				s.CopyTo(ms);
				downloadHandler.m_Data = ms.ToArray();
			}
			if ((int)resp.StatusCode >= 400)
			{
				isHttpError = true;
				error = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.StatusDescription;
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The namespace the game imports; nothing in it is called.</summary>
	public interface ISocialPlatform { }
}

namespace UnityEngine.Assertions
{
	/// <summary>The namespace the game imports; nothing in it is called.</summary>
	public static class Assert { }
}
