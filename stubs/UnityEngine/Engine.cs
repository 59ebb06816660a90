// Stand-in for Unity's player loop: the scene's objects, the frame order (Start, FixedUpdate,
// Update, coroutines and Invoke timers, LateUpdate, OnGUI, end-of-frame Destroy), messages by
// name, Instantiate's hierarchy clone, prefabs by name and level loading. Driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Timer { internal string m_Name; internal float m_At, m_Repeat; }

		internal static List<GameObject> s_Objects = new List<GameObject>();
		internal static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		internal static List<KeyValuePair<string, Action>> s_Levels = new List<KeyValuePair<string, Action>>();
		internal static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		internal static string s_PendingLevel;
		internal static AsyncOperation s_PendingOp;
		internal static int s_Suspend, s_Asset;
		static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Reset()
		{
			foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			s_Objects.Clear(); s_Prefabs.Clear(); s_Levels.Clear(); s_Destroys.Clear();
			s_PendingLevel = null; s_PendingOp = null; s_Suspend = s_Asset = 0;
		}

		internal static void Register(GameObject go)
		{
			if (s_Asset > 0) return;
			go.m_InScene = true;
			s_Objects.Add(go);
		}

		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (s_Suspend > 0 || !go.m_InScene) return;
			if (go.m_ActiveH && c is MonoBehaviour mb) awaken(mb);
			else Refresh(go);
		}

		static void awaken(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.m_Destroyed) Call(mb, "OnEnable");
		}

		/// <summary>Brings the subtree's awake/enabled state in line with activeInHierarchy.</summary>
		internal static void Refresh(GameObject go)
		{
			if (s_Suspend > 0 || !go.m_InScene) return;
			bool now = go.activeInHierarchy;
			if (now != go.m_ActiveH)
			{
				go.m_ActiveH = now;
				foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
				{
					if (now) awaken(mb);
					else if (mb.m_Awoken)
					{
						if (mb.enabled) Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj == null) return;
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray()) DestroyNow(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_Objects.Remove(go);
				return;
			}
			// Destroying a Transform is ignored silently here, while Unity refuses the call and
			// logs an error.
			if (obj is Transform) return;
			if (obj is MonoBehaviour mb && mb.m_Awoken)
			{
				if (mb.enabled && mb.gameObject.m_ActiveH) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			obj.m_Destroyed = true;
			if (obj is Component comp) comp.gameObject.m_Components.Remove(comp);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			s_Suspend++;
			GameObject copy = clone(src, null, map);
			foreach (Component c in map.Values.OfType<Component>().ToArray()) { fixFields(c, map); c.OnCloned(map); }
			s_Suspend--;
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			copy.name = src.name + "(Clone)";
			Refresh(copy);
			return map[original];
		}

		static GameObject clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			Transform t = (Transform)src.transform.Copy();
			t.m_Children = new List<Transform>();
			t.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(t);
			GameObject go = new GameObject(src.name, t) { tag = src.tag, m_Active = src.m_Active };
			Register(go);
			map[src] = go; map[src.transform] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				// MemberwiseClone carries over every field, private and non-serialized ones
				// included, and fixFields then remaps all of them; Unity's Instantiate copies only
				// serialized fields and leaves the rest at their initial values.
				Component cc = (Component)c.Copy();
				cc.m_GameObject = go;
				if (cc is MonoBehaviour mb)
				{
					mb.m_Awoken = mb.m_Started = false;
					mb.m_Coroutines = new List<Coroutine>();
					mb.m_Invokes = new List<Timer>();
				}
				go.m_Components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.m_Children) clone(child.gameObject, t, map);
			return go;
		}

		static void fixFields(object target, Dictionary<Object, Object> map)
		{
			for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(target, fix(f.GetValue(target), map));
		}

		static object fix(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a && !a.GetType().GetElementType().IsPrimitive)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(fix(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(fix(item, map));
				return copy;
			}
			if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is string) && value.GetType().Assembly != typeof(object).Assembly)
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				fixFields(copy, map);
				return copy;
			}
			return value;
		}

		/// <summary>As Unity's serializer leaves a script: no public string, array, list or [Serializable] field is null.</summary>
		internal static void Serialized(object target)
		{
			for (Type type = target.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Type t = f.FieldType;
					if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t)) continue;
					if (t == typeof(string)) f.SetValue(target, "");
					else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
					else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(t));
				}
		}

		static MethodInfo find(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return s_Methods[(type, name)] = m;
		}

		/// <summary>Calls a message by name, as Unity does: any access level, the value passed when the method takes one.</summary>
		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = find(mb.GetType(), name);
			if (m == null || mb.m_Destroyed) return m != null;
			ParameterInfo[] ps = m.GetParameters();
			object[] pass = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				object a = i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
				if (a != null && !ps[i].ParameterType.IsInstanceOfType(a) && a is IConvertible) a = Convert.ChangeType(a, ps[i].ParameterType);
				pass[i] = a;
			}
			Invoke(mb, m, pass);
			return true;
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
				return null;
			}
		}

		/// <summary>Runs a coroutine until its next yield, then records what it waits on.</summary>
		internal static void Step(MonoBehaviour mb, Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { c.m_Done = true; mb.m_Coroutines.Remove(c); return; }
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); c.m_Stack.Clear(); continue; }
				if (!more) { c.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				c.m_Wait = y;
				if (y is WaitForSeconds w) c.m_Until = Time.time + w.m_Seconds;
				return;
			}
		}

		static bool ready(Coroutine c)
		{
			object w = c.m_Wait;
			if (w is WaitForSeconds) return Time.time >= c.m_Until - 1e-4f;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine other) return other.m_Done;
			return true;
		}

		static List<MonoBehaviour> live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
				if (go.activeInHierarchy) list.AddRange(go.m_Components.OfType<MonoBehaviour>());
			return list;
		}

		static void each(string message, Action before = null)
		{
			foreach (MonoBehaviour mb in live())
				if (mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy) { before?.Invoke(); Call(mb, message); }
		}

		internal static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in live())
				if (mb.m_Awoken && !mb.m_Started && mb.enabled && !mb.m_Destroyed) { mb.m_Started = true; Call(mb, "Start"); }
			PhotonNetwork.Dispatch();
			// FixedUpdate runs exactly once every frame here. Unity runs it zero or more times a
			// frame on its own fixed timestep, so code written for the physics rate follows the
			// frame rate in this stub.
			each("FixedUpdate");
			each("Update");
			foreach (MonoBehaviour mb in live())
			{
				foreach (Timer t in mb.m_Invokes.ToArray())
				{
					if (t.m_At > Time.time + 1e-4f || mb.m_Destroyed) continue;
					if (t.m_Repeat > 0) t.m_At += t.m_Repeat; else mb.m_Invokes.Remove(t);
					Call(mb, t.m_Name);
				}
				foreach (Coroutine c in mb.m_Coroutines.ToArray())
					if (!c.m_Done && ready(c) && mb.gameObject.activeInHierarchy) Step(mb, c);
			}
			each("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once a frame, as a repaint only. Unity also calls OnGUI for the
			// layout pass and for each input event.
			each("OnGUI", () => GUI.changed = false);
			GUI.EndFrame();
			Input.EndFrame();
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToArray())
				if (d.Value <= Time.time + 1e-4f) { s_Destroys.Remove(d); DestroyNow(d.Key); }
			if (s_PendingLevel != null) loadLevel();
		}

		internal static AsyncOperation LoadLevel(string name)
		{
			s_PendingLevel = name;
			return s_PendingOp = new AsyncOperation();
		}

		static void loadLevel()
		{
			string name = s_PendingLevel;
			AsyncOperation op = s_PendingOp;
			s_PendingLevel = null;
			int index = s_Levels.FindIndex(l => l.Key == name);
			if (index < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent == null && !go.m_Keep) DestroyNow(go);
			s_Destroys.RemoveAll(d => d.Key.m_Destroyed);
			Application.loadedLevelName = name;
			Application.loadedLevel = index;
			Build(s_Levels[index].Value);
			foreach (MonoBehaviour mb in live()) Call(mb, "OnLevelWasLoaded", index);
			op.isDone = true;
		}

		/// <summary>Creates objects as a scene file would: all fields set before any Awake.</summary>
		internal static void Build(Action build)
		{
			int first = s_Objects.Count;
			s_Suspend++;
			try { build(); } finally { s_Suspend--; }
			foreach (GameObject go in s_Objects.Skip(first).ToArray())
				if (go.transform.m_Parent == null) Refresh(go);
		}

		internal static GameObject Asset(Func<GameObject> build)
		{
			s_Asset++;
			try { return build(); } finally { s_Asset--; }
		}
	}
}
