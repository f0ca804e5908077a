// Stand-in for the engine's player loop: the lifecycle messages in execution order, coroutines and
// their yield instructions, delayed Destroy, Instantiate with reference remapping, scene loading
// through builders the host registers, and the simulated clock. Runtime is the stand-in's own
// driver, called by the host (stubs/Player) and the tests; it is not an engine API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static List<Behaviour> s_Sorted;
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static int s_NextOrder;
		static bool s_Loading;
		static bool s_BuildingAssets;
		static string s_PendingScene;
		internal static string s_SceneName = "";
		internal static int s_Phase; // 0 update, 1 fixed, 2 end of frame
		static int s_FixedSteps;

		/// <summary>Where the player's view goes: scene, sound, url, share, ad and error lines.</summary>
		public static TextWriter Output = Console.Out;
		/// <summary>Seconds of unscaled time per frame.</summary>
		public static float FrameTime = 1f / 60f;

		public static void Print(string line) { Output.WriteLine(line); Output.Flush(); }

		/// <summary>An exception in a script callback is printed and the game goes on.</summary>
		public static void ReportException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Print("error " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}

		// ---------------------------------------------------------------- host API

		public static void RegisterScene(string name, Action build) { s_SceneBuilders[name] = build; }
		public static bool HasScene(string name) { return s_SceneBuilders.ContainsKey(name); }

		/// <summary>Loads a scene at once (the first scene of a run).</summary>
		public static void LoadSceneNow(string name) { DoLoadScene(name); }

		/// <summary>
		/// Objects the build action creates are assets (prefabs): never awake, never update, only
		/// cloned by Instantiate.
		/// </summary>
		public static GameObject CreateAsset(string name, Action<GameObject> build, params Type[] components)
		{
			bool old = s_BuildingAssets;
			s_BuildingAssets = true;
			try
			{
				var go = new GameObject(name, components);
				go.m_IsAssetRoot = true;
				build?.Invoke(go);
				return go;
			}
			finally { s_BuildingAssets = old; }
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Destroys everything and resets the clock (for tests).</summary>
		public static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Sorted = null;
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_PendingScene = null;
			s_SceneName = "";
			Time.Reset();
			Input.ResetFrame();
		}

		/// <summary>The scene's root objects that are active, in creation order.</summary>
		public static List<GameObject> Roots()
		{
			return s_Objects.Where(g => !g.m_Destroyed && !g.IsAsset && g.transform.parent == null && g.activeInHierarchy).ToList();
		}

		// ---------------------------------------------------------------- frame

		public static void Step()
		{
			Time.BeginFrame(FrameTime);
			CallStarts();
			s_Phase = 1;
			// Unity caps how far the fixed-step loop may catch up in one frame, through
			// Time.maximumDeltaTime. This loop has no cap. If FrameTime is set large, every missed
			// FixedUpdate runs in that one frame.
			while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixed = true;
				CallAll("FixedUpdate");
				Time.s_InFixed = false;
				s_FixedSteps++;
				RunCoroutines();
			}
			s_Phase = 0;
			CallStarts();
			CallAll("Update");
			RunCoroutines();
			CallAll("LateUpdate");
			s_Phase = 2;
			RunCoroutines();
			s_Phase = 0;
			ProcessDestroys();
			if (s_PendingScene != null)
			{
				string n = s_PendingScene;
				s_PendingScene = null;
				DoLoadScene(n);
			}
			Input.ResetFrame();
		}

		static void CallStarts()
		{
			foreach (var b in Sorted())
			{
				if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled && !b.gameObject.IsAsset)
				{
					b.m_Started = true;
					object r = Call(b, "Start");
					var e = r as IEnumerator;
					if (e != null && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, e);
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (var b in Sorted())
				if (b.m_Started && b.isActiveAndEnabled && !b.gameObject.IsAsset) Call(b, message);
		}

		static List<Behaviour> Sorted()
		{
			if (s_Sorted == null)
			{
				s_Behaviours.RemoveAll(b => b.m_Destroyed);
				s_Sorted = s_Behaviours.OrderBy(b => ExecutionOrder(b.GetType())).ThenBy(b => b.m_Order).ToList();
			}
			return s_Sorted.ToList();
		}

		static int ExecutionOrder(Type t)
		{
			var a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), false);
			return a == null ? 0 : a.order;
		}

		internal static object Call(Behaviour b, string message)
		{
			MethodInfo m = FindMessage(b.GetType(), message);
			if (m == null || b.m_Destroyed) return null;
			try { return m.Invoke(b, null); }
			catch (Exception e) { ReportException(e); return null; }
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> map;
			if (!s_Messages.TryGetValue(type, out map)) s_Messages[type] = map = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (map.TryGetValue(message, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (found != null) break;
			}
			map[message] = found;
			return found;
		}

		// ---------------------------------------------------------------- objects

		internal static void Register(GameObject go)
		{
			go.m_Order = ++s_NextOrder;
			s_Objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return s_Objects.Where(g => !g.m_Destroyed && !g.IsAsset).ToList();
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			var list = new List<Object>();
			foreach (var go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list;
		}

		internal static GameObject FindGameObject(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var go in SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		internal static void OnComponentAdded(Component c)
		{
			c.m_Order = ++s_NextOrder;
			var b = c as Behaviour;
			if (b == null) return;
			s_Behaviours.Add(b);
			s_Sorted = null;
			if (!s_Loading && !s_BuildingAssets && c.gameObject.IsLive) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
			}
			if (b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.gameObject.IsLive)
			{
				b.m_EnableCalled = true;
				Call(b, "OnEnable");
			}
		}

		internal static void OnHierarchyActivated(GameObject go)
		{
			if (s_Loading || !go.IsLive) return;
			foreach (var b in Subtree(go, true).SelectMany(g => g.m_Components.OfType<Behaviour>().ToList()).ToList())
				if (!b.m_Destroyed && b.gameObject.IsLive) Wake(b);
		}

		internal static void OnHierarchyDeactivated(GameObject go)
		{
			foreach (var g in Subtree(go, false))
			{
				foreach (var b in g.m_Components.OfType<Behaviour>().ToList())
				{
					if (b.m_EnableCalled)
					{
						b.m_EnableCalled = false;
						Call(b, "OnDisable");
					}
					var mb = b as MonoBehaviour;
					if (mb != null) StopAllCoroutines(mb);
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (s_Loading || !b.m_Awoken || b.m_Destroyed || !b.gameObject.IsLive) return;
			if (b.m_Enabled && !b.m_EnableCalled)
			{
				b.m_EnableCalled = true;
				Call(b, "OnEnable");
			}
			else if (!b.m_Enabled && b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				Call(b, "OnDisable");
			}
		}

		/// <summary>Pre-order; with onlyActive, inactive children and their subtrees are left out.</summary>
		static List<GameObject> Subtree(GameObject root, bool onlyActive)
		{
			var list = new List<GameObject>();
			Action<Transform> walk = null;
			walk = t =>
			{
				if (onlyActive && !t.gameObject.m_ActiveSelf) return;
				list.Add(t.gameObject);
				foreach (var c in t.m_Children.ToArray()) walk(c);
			};
			walk(root.transform);
			return list;
		}

		// ---------------------------------------------------------------- destroy

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj == null) return;
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void ProcessDestroys()
		{
			var due = s_PendingDestroy.Where(p => p.Value <= Time.time + 1e-6f).ToList();
			foreach (var p in due)
			{
				s_PendingDestroy.Remove(p);
				DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (go != null)
			{
				var all = Subtree(go, false);
				bool live = go.IsLive;
				if (live) OnHierarchyDeactivated(go);
				foreach (var g in all)
					foreach (var b in g.m_Components.OfType<Behaviour>().ToList())
						if (b.m_Awoken) Call(b, "OnDestroy");
				foreach (var g in all)
				{
					foreach (var c in g.m_Components) { c.m_Destroyed = true; StopOwned(c); }
					g.m_Destroyed = true;
				}
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				s_Objects.RemoveAll(g => g.m_Destroyed);
				s_Sorted = null;
			}
			else if (comp != null)
			{
				// Unity logs an error when a script tries to destroy a Transform and tells it to
				// destroy the GameObject instead. Here the call just returns and prints nothing.
				if (comp is Transform) return;
				var b = comp as Behaviour;
				if (b != null)
				{
					if (b.m_EnableCalled) { b.m_EnableCalled = false; Call(b, "OnDisable"); }
					if (b.m_Awoken) Call(b, "OnDestroy");
				}
				comp.m_Destroyed = true;
				StopOwned(comp);
				comp.gameObject.m_Components.Remove(comp);
				s_Sorted = null;
			}
			else obj.m_Destroyed = true;
		}

		static void StopOwned(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null) StopAllCoroutines(mb);
		}

		// ---------------------------------------------------------------- instantiate

		/// <summary>Clones the original's whole object (the original is a GameObject or one of its components).</summary>
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? ((Component)original).gameObject;

			var map = new Dictionary<object, object>();
			bool oldLoading = s_Loading;
			s_Loading = true;
			GameObject clone;
			try
			{
				clone = CloneTree(srcGo.transform, map).gameObject;
				clone.name = srcGo.name + "(Clone)";
				foreach (var pair in map.ToList())
				{
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields(pair.Key, pair.Value, map);
					else if (pair.Key is Transform)
						CopyTransform((Transform)pair.Key, (Transform)pair.Value);
				}
				Transform st = srcGo.transform;
				Vector3 p = st.position;
				Quaternion r = st.rotation;
				clone.transform.SetParent(parent, false);
				if (worldPositionStays)
				{
					clone.transform.position = p;
					clone.transform.rotation = r;
				}
			}
			finally { s_Loading = oldLoading; }
			if (!s_Loading && !s_BuildingAssets) OnHierarchyActivated(clone);
			return (Object)map[original];
		}

		static Transform CloneTree(Transform src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, src is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			var s = src.gameObject;
			go.tag = s.tag;
			go.m_ActiveSelf = s.m_ActiveSelf;
			map[s] = go;
			map[src] = go.transform;
			foreach (var c in s.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				var b = c as Behaviour;
				if (b != null) ((Behaviour)nc).m_Enabled = b.m_Enabled;
				map[c] = nc;
				OnComponentAdded(nc);
			}
			foreach (var child in src.m_Children)
			{
				var nt = CloneTree(child, map);
				nt.m_Parent = go.transform;
				go.transform.m_Children.Add(nt);
			}
			return go.transform;
		}

		static void CopyTransform(Transform src, Transform dst)
		{
			dst.m_LocalPosition = src.m_LocalPosition;
			dst.m_LocalRotation = src.m_LocalRotation;
			dst.m_LocalScale = src.m_LocalScale;
			var rs = src as RectTransform;
			var rd = dst as RectTransform;
			if (rs != null && rd != null) CopyFields(rs, rd, null);
		}

		/// <summary>
		/// Copies the serialized fields: in the game's classes public or [SerializeField] ones that are
		/// not [NonSerialized], static or readonly; in the stand-in's own classes every field not
		/// marked [NonSerialized]. References into the cloned hierarchy point at the clones.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly s_EngineAssembly = typeof(Runtime).Assembly;

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (s_FieldCache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					bool engine = t.Assembly == s_EngineAssembly;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!engine && !IsSerializableType(f.FieldType)) continue;
					list.Add(f);
				}
			}
			result = list.ToArray();
			s_FieldCache[type] = result;
			return result;
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			// A List counts as serializable here whenever its element type does, even when that
			// element type is itself a List. Unity's serializer does not serialize nested
			// collections such as a list of lists, yet here Instantiate and JsonUtility copy them.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Assembly == s_EngineAssembly) return true;
			return t.IsSerializable && !t.IsGenericType;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			var uo = v as Object;
			if (uo != null)
			{
				object mapped;
				return map != null && map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
			if (v is Delegate) return null;
			var arr = v as Array;
			if (arr != null)
			{
				var na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return na;
			}
			var list = v as IList;
			if (list != null && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in list) nl.Add(CopyValue(item, map, depth + 1));
				return nl;
			}
			if (!IsSerializableType(t)) return v;
			object copy = t.IsValueType ? Activator.CreateInstance(t) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
			var ctor = t.IsValueType ? null : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor != null) copy = ctor.Invoke(null);
			foreach (var f in SerializedFields(t))
				f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
			return copy;
		}

		// ---------------------------------------------------------------- scenes

		internal static void RequestScene(string name)
		{
			if (!s_SceneBuilders.ContainsKey(name))
				Print("error Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else s_PendingScene = name;
		}

		static void DoLoadScene(string name)
		{
			Action build;
			if (!s_SceneBuilders.TryGetValue(name, out build))
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_KeepOnLoad && !go.IsAsset) DestroyNow(go);
			s_PendingDestroy.RemoveAll(p => p.Key.m_Destroyed);
			s_SceneName = name;
			Print("scene " + name);
			s_Loading = true;
			try { build(); }
			finally { s_Loading = false; }
			var toWake = s_Behaviours.Where(b => !b.m_Awoken && !b.m_Destroyed && b.gameObject.IsLive)
				.OrderBy(b => ExecutionOrder(b.GetType())).ThenBy(b => b.m_Order).ToList();
			foreach (var b in toWake)
				if (!b.m_Destroyed && b.gameObject.IsLive) Wake(b);
			// The load ends its frame: what Awake destroyed is gone before the first Update.
			ProcessDestroys();
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.m_Destroyed || !owner.gameObject.IsLive)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_Root = routine };
			co.m_Stack.Add(routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && co.m_Root == routine) Finish(co);
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.m_Owner == (object)owner) Finish(routine);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				var top = co.m_Stack[co.m_Stack.Count - 1];
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					ReportException(e);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
					if (co.m_Stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null) { co.m_Stack.Add(nested); continue; }
				co.m_Wait = y;
				co.m_WaitFrame = Time.frameCount;
				co.m_WaitPhase = s_Phase;
				co.m_WaitFixed = s_FixedSteps;
				var ws = y as WaitForSeconds;
				if (ws != null) co.m_WaitUntil = Time.time + ws.m_Seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			bool later = Time.frameCount > co.m_WaitFrame;
			if (w is WaitForEndOfFrame) return s_Phase == 2 && (later || co.m_WaitPhase != 2);
			if (w is WaitForFixedUpdate) return s_Phase == 1 && s_FixedSteps > co.m_WaitFixed;
			if (s_Phase != 0) return false;
			if (w == null) return later;
			if (w is WaitForSeconds) return later && Time.time >= co.m_WaitUntil - 1e-6f;
			var other = w as Coroutine;
			if (other != null) return other.m_Done;
			var op = w as AsyncOperation;
			if (op != null) return later && op.isDone;
			return later;
		}

		static void RunCoroutines()
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed) { Finish(co); continue; }
				if (!co.m_Owner.gameObject.IsLive) continue;
				bool ready;
				try { ready = Ready(co); }
				catch (Exception e) { ReportException(e); Finish(co); continue; }
				if (ready) Advance(co);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal object m_Wait;
		internal int m_WaitFrame;
		internal int m_WaitPhase;
		internal int m_WaitFixed;
		internal float m_WaitUntil;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Yielded, it runs as a nested routine: polled at once, then each frame until keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_Until;
		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until - 1e-6f; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
	}

	public static class Time
	{
		internal static float s_Time, s_Unscaled, s_Delta, s_FixedTime;
		internal static bool s_InFixed;
		static int s_Frame;

		/// <summary>
		/// This is a plain field and takes any value, negative ones included. Unity's
		/// Time.timeScale only accepts values from 0 to 100 and logs an error for anything outside
		/// that range.
		/// </summary>
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Inside FixedUpdate, Unity's Time.time returns Time.fixedTime. Here it always returns the
		/// frame's scaled time, so during fixed steps it can be ahead of the step being simulated.
		/// </summary>
		public static float time { get { return s_Time; } }
		/// <summary>
		/// Unity measures this and unscaledDeltaTime with the wall clock. Here they add exactly
		/// FrameTime per Step, however long the step really takes, so WaitForSecondsRealtime also
		/// counts simulated frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		public static float unscaledDeltaTime { get { return s_Delta; } }
		/// <summary>
		/// Unity clamps deltaTime to Time.maximumDeltaTime. Here it is FrameTime times timeScale
		/// with no clamp.
		/// </summary>
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta * timeScale; } }
		public static int frameCount { get { return s_Frame; } }

		internal static void BeginFrame(float dt)
		{
			s_Frame++;
			s_Delta = dt;
			s_Unscaled += dt;
			s_Time += dt * timeScale;
		}

		internal static void Reset()
		{
			s_Time = s_Unscaled = s_Delta = s_FixedTime = 0;
			s_Frame = 0;
			timeScale = 1f;
		}
	}
}
