// Stand-in for the engine's player loop (UnityEngine): what the engine itself does for scripts.
// A host registers a builder for each level, then calls Frame(); messages are found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int nextOrder;
		static bool building;
		static int pendingLevel = -1;

		static int frameCount;

		/// <summary>Every live object of the level, kept ones included, in creation order.</summary>
		public static IEnumerable<GameObject> sceneObjects { get { return objects.ToArray(); } }

		/// <summary>Forgets every object, builder and timer, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null) DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			builders.Clear();
			Physics.Reset();
			Time.Reset();
			PlayerPrefs.Reload();
			pendingLevel = -1;
			frameCount = 0;
		}

		public static void RegisterLevel(int index, Action builder) { builders[index] = builder; }

		/// <summary>Marks an object and its children as a prefab: kept outside the level, it gets no messages.</summary>
		public static T Prefab<T>(T obj) where T : Object
		{
			Component c = obj as Component;
			GameObject go = c != null ? c.gameObject : obj as GameObject;
			foreach (GameObject g in Hierarchy(go))
			{
				g.isPrefab = true;
				objects.Remove(g);
			}
			return obj;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(Component c)
		{
			c.order = nextOrder++;
			Behaviour b = c as Behaviour;
			if (b != null && !c.gameObject.isPrefab) behaviours.Add(b);
			Refresh(c.gameObject);
		}

		internal static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> all = new List<GameObject> { root };
			for (int i = 0; i < all.Count; i++)
			{
				foreach (Transform child in all[i].transform.children) all.Add(child.gameObject);
			}
			return all;
		}

		/// <summary>Sends Awake and OnEnable to what became active, OnDisable to what stopped being so.</summary>
		internal static void Refresh(GameObject root)
		{
			if (building || root.isPrefab) return;
			foreach (GameObject go in Hierarchy(root))
			{
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.destroyed) continue;
					if (active && !b.awoken)
					{
						b.awoken = true;
						Call(b, "Awake");
					}
					bool on = active && b.enabled;
					if (on && !b.enabledCalled)
					{
						b.enabledCalled = true;
						Call(b, "OnEnable");
					}
					else if (!on && b.enabledCalled)
					{
						b.enabledCalled = false;
						if (!active) StopCoroutines(b as MonoBehaviour);
						Call(b, "OnDisable");
					}
				}
			}
		}

		internal static void KeepOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.keptOnLoad = true;
		}

		//--------------------------------------------------------------------------------
		// Messages
		//--------------------------------------------------------------------------------

		/// <summary>The message method of that name with at most one parameter, on the most derived class that has it.</summary>
		public static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
				}
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a message on one component; an exception is logged and play goes on, as in the engine.</summary>
		public static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null || c.destroyed) return false;
			object[] callArgs = m.GetParameters().Length == 0 ? null : new object[] { args.Length > 0 ? args[0] : null };
			try
			{
				object result = m.Invoke(c, callArgs);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine((MonoBehaviour)c, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace);
			}
			return true;
		}

		static void Broadcast(string name, Func<Behaviour, bool> due)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				if (b.enabledCalled && !b.destroyed && due(b)) Call(b, name);
			}
		}

		//--------------------------------------------------------------------------------
		// Frame loop
		//--------------------------------------------------------------------------------

		/// <summary>Runs one frame of the given length in seconds.</summary>
		public static void Frame(float seconds)
		{
			frameCount++;
			Time.Advance(seconds);

			// Runs as many fixed steps as fit in the elapsed time, with no cap, unlike Unity,
			// whose maximum allowed timestep limits how many fixed steps one long frame runs.
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.exactTime + 1e-6 && Time.timeScale > 0)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Broadcast("FixedUpdate", b => b.started);
				Physics.Step(Time.fixedDeltaTime);
				ResumeCoroutines(true);
			}

			Broadcast("Start", b => !b.started && (b.started = true));
			Broadcast("Update", b => b.started);
			ResumeCoroutines(false);
			Broadcast("LateUpdate", b => b.started);
			Input.EndFrame();

			foreach (KeyValuePair<Object, double> d in pendingDestroys.ToArray())
			{
				if (d.Value <= Time.exactTime + 1e-6)
				{
					pendingDestroys.Remove(d);
					DestroyNow(d.Key);
				}
			}

			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevelNow(level);
			}
		}

		internal static void LoadLevel(int index) { pendingLevel = index; }

		/// <summary>Destroys what is not kept, builds the level with the host's builder, then wakes it.</summary>
		public static void LoadLevelNow(int index)
		{
			List<GameObject> kept = new List<GameObject>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent != null || go.destroyed) continue;
				if (go.keptOnLoad) kept.Add(go);
				else DestroyNow(go);
			}

			int firstNew = objects.Count;
			building = true;
			try
			{
				// An index with no registered builder throws KeyNotFoundException out of Frame
				// here, where Unity logs an error and loads nothing.
				builders[index]();
			}
			finally
			{
				building = false;
			}
			Application.loadedLevel = index;
			Debug.Log("Engine > level " + index + " loaded");

			foreach (GameObject go in objects.GetRange(firstNew, objects.Count - firstNew))
			{
				if (!go.isPrefab && go.transform.parent == null) Refresh(go);
			}
			foreach (GameObject go in kept)
			{
				foreach (Component c in go.components.ToArray()) Call(c, "OnLevelWasLoaded", index);
			}
		}

		//--------------------------------------------------------------------------------
		// Coroutines
		//--------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (owner == null) return;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == owner) { co.done = true; coroutines.Remove(co); }
			}
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + co.owner.GetType().Name + ")\n" + e.StackTrace);
				more = false;
			}
			if (!more || co.done)
			{
				co.done = true;
				coroutines.Remove(co);
				return;
			}
			// Only WaitForSeconds and WaitForFixedUpdate are told apart here; any other yielded
			// value, such as WaitForEndOfFrame or a started Coroutine, resumes after the next
			// frame's Update, unlike Unity, where WaitForEndOfFrame resumes at the end of the same
			// frame and a yielded Coroutine is waited on until it ends.
			object current = co.routine.Current;
			co.startFrame = frameCount;
			co.waitFixed = current is WaitForFixedUpdate;
			WaitForSeconds wait = current as WaitForSeconds;
			co.resumeTime = wait != null ? Time.exactTime + wait.seconds : 0;
		}

		static void ResumeCoroutines(bool fixedStep)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.waitFixed != fixedStep) continue;
				if (!fixedStep && (co.startFrame >= frameCount || co.resumeTime > Time.exactTime + 1e-6)) continue;
				Step(co);
			}
		}

		//--------------------------------------------------------------------------------
		// Instantiate and Destroy
		//--------------------------------------------------------------------------------

		internal static void Destroy(Object obj, float delay)
		{
			if (obj is null || obj.destroyed) return;
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.exactTime + delay));
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			List<Component> doomed = new List<Component>();
			if (go != null)
			{
				foreach (GameObject g in Hierarchy(go)) doomed.AddRange(g.components);
			}
			else doomed.Add((Component)obj);

			foreach (Component c in doomed)
			{
				Behaviour b = c as Behaviour;
				if (b == null) continue;
				if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
				StopCoroutines(b as MonoBehaviour);
			}
			foreach (Component c in doomed)
			{
				c.destroyed = true;
				if (c is Behaviour) behaviours.Remove((Behaviour)c);
				if (go == null) c.gameObject.components.Remove(c);
			}
			if (go != null)
			{
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in Hierarchy(go))
				{
					g.destroyed = true;
					objects.Remove(g);
				}
			}
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> sources = Hierarchy(source);
			bool wasBuilding = building;
			building = true;
			foreach (GameObject s in sources)
			{
				GameObject copy = new GameObject(s == source ? s.name + "(Clone)" : s.name);
				copy.tag = s.tag;
				if (!s.activeSelf) copy.SetActive(false);
				map[s] = copy;
				map[s.transform] = copy.transform;
				foreach (Component c in s.components)
				{
					if (c is Transform) continue;
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.gameObject = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (GameObject s in sources)
			{
				GameObject copy = (GameObject)map[s];
				if (s != source) copy.transform.parent = (Transform)map[s.transform.parent];
				copy.transform.localPosition = s.transform.localPosition;
				copy.transform.localRotation = s.transform.localRotation;
				foreach (Component c in s.components)
				{
					if (c is Transform) continue;
					CopyFields(c, map[c], map);
					Added((Component)map[c]);
				}
			}
			GameObject root = (GameObject)map[source];
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			building = wasBuilding;
			Refresh(root);
			return map[original];
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly;
					if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>References into the copied hierarchy point at the copy; arrays, lists and serializable classes are copied.</summary>
		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (o is object) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
				return dst;
			}
			IList list = value as IList;
			if (list != null && t.IsGenericType)
			{
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object item in list) dst.Add(CopyValue(item, map));
				return dst;
			}
			if (t.IsClass && t.IsSerializable && t != typeof(string))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other value is kept as it is, so an instance of a class not marked Serializable
			// ends up shared by the original and the copy, where Unity leaves such a field at its
			// default in the copy.
			return value;
		}
	}
}
