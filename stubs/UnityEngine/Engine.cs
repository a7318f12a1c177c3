// Stand-in for the Unity engine: the inner loop (messages, invokes, coroutines, copies, destruction, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Call { public MonoBehaviour mTarget; public string mMethod; public float mAt; }
		internal class Routine { public MonoBehaviour mOwner; public IEnumerator mBody; public float mAt; public int mFrame; }

		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<Call> Invokes = new List<Call>();
		internal static List<Routine> Routines = new List<Routine>();
		internal static List<Action> Later = new List<Action>();
		internal static List<Object> Dying = new List<Object>();
		internal static List<AsyncOperation> Loads = new List<AsyncOperation>();
		internal static string PendingLevel;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static Dictionary<(Type, string, int), MethodInfo> mMethods = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo Find(Type type, string name, int args)
		{
			if (mMethods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return mMethods[(type, name, args)] = found;
		}

		internal static bool Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Find(b.GetType(), name, args.Length);
			if (m == null) return false;
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			return true;
		}

		internal static void Fail(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		internal static void Safe(Action a)
		{
			try { a(); }
			catch (Exception e) { Fail(e); }
		}

		/// <summary>Sends Awake, OnEnable and OnDisable to the behaviours of go and its children as their state asks.</summary>
		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!(c is MonoBehaviour b)) continue;
				if (!b.mDestroyed && go.activeInHierarchy && !b.mAwoken) { b.mAwoken = true; Send(b, "Awake"); }
				bool on = !b.mDestroyed && go.activeInHierarchy && b.enabled;
				if (on != b.mOn) { b.mOn = on; Send(b, on ? "OnEnable" : "OnDisable"); }
			}
			foreach (Transform t in go.transform.mChildren.ToArray()) Refresh(t.gameObject);
		}

		internal static void Destroy(Object o)
		{
			if (o == null || o.mDestroyed) return;
			if (o is Component c) { Kill(c); return; }
			o.mDestroyed = true;
			Dying.Add(o);
			if (!(o is GameObject go)) return;
			foreach (Transform t in go.transform.mChildren.ToArray()) Destroy(t.gameObject);
			foreach (Component k in go.mComponents.ToArray()) Kill(k);
		}

		static void Kill(Component c)
		{
			if (c.mDestroyed) return;
			c.mDestroyed = true;
			Dying.Add(c);
			if (!(c is MonoBehaviour b)) return;
			// OnDisable and OnDestroy go out at once here, while removal waits for Bury at the end
			// of the frame; Unity sends them only when the object is actually destroyed, after the
			// current update loop.
			if (b.mOn) { b.mOn = false; Send(b, "OnDisable"); }
			if (b.mAwoken) Send(b, "OnDestroy");
		}

		internal static void Bury()
		{
			foreach (Object o in Dying.ToArray())
			{
				o.mGone = true;
				if (o is GameObject go) { Objects.Remove(go); go.transform.Detach(); }
				else if (o is Component c) c.gameObject.mComponents.Remove(c);
			}
			Dying.Clear();
		}

		internal static IEnumerable<MonoBehaviour> Live()
		{
			foreach (GameObject go in Objects.ToArray())
				foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour b && b.mOn) yield return b;
		}

		internal static void Step(Routine r)
		{
			bool more;
			try { more = r.mBody.MoveNext(); }
			catch (Exception e) { Fail(e); more = false; }
			Routines.Remove(r);
			if (!more) return;
			r.mFrame = Time.frameCount;
			// Any yielded value other than WaitForSeconds, a nested coroutine included, resumes
			// the body on the next frame here; Unity waits for a yielded coroutine to finish
			// first.
			r.mAt = r.mBody.Current is WaitForSeconds w ? Time.time + w.mSeconds : 0;
			Routines.Add(r);
		}

		internal static void LoadLevel(string name)
		{
			int index = Host.mScenes.FindIndex(s => s.Item1 == name);
			if (index < 0) { Debug.LogError("Level '" + name + "' (or LevelLoad) couldn't be loaded"); return; }
			foreach (GameObject go in Objects.ToArray())
				if (!go.mPrefab && go.transform.parent == null && !go.mKeep) Destroy(go);
			Bury();
			Host.mScenes[index].Item2();
			foreach (MonoBehaviour b in Live()) Send(b, "OnLevelWasLoaded", index);
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		static bool UserClass(Type t)
		{
			return t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		/// <summary>
		/// List&lt;T&gt; and other types from System namespaces are not Copyable, so Instantiate
		/// leaves such fields at what the copy's constructor gives and InitFields leaves them null;
		/// Unity serializes and copies List&lt;T&gt; fields as it does arrays.
		/// </summary>
		static bool Copyable(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsArray && Copyable(t.GetElementType())) || UserClass(t);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
					if (Serialized(f)) yield return f;
		}

		/// <summary>Gives public arrays, strings and serializable class fields the values Unity gives a new component.</summary>
		internal static object InitFields(object o, int depth)
		{
			if (depth > 4) return o;
			foreach (FieldInfo f in Fields(o.GetType()))
			{
				if (!f.IsPublic || f.GetValue(o) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(o, string.Empty);
				else if (t.IsArray && Copyable(t)) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (UserClass(t)) f.SetValue(o, InitFields(Activator.CreateInstance(t, true), depth + 1));
			}
			return o;
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array a)
			{
				Array result = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) result.SetValue(Map(a.GetValue(i), map), i);
				return result;
			}
			if (value != null && UserClass(value.GetType()))
			{
				object result = Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, result, map);
				return result;
			}
			return value;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				if (Copyable(f.FieldType)) f.SetValue(to, Map(f.GetValue(from), map));
		}

		static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject go = new GameObject(from.name);
			go.mActive = from.mActive;
			map[from] = go;
			map[from.transform] = go.transform;
			go.transform.localPosition = from.transform.localPosition;
			go.transform.rotation = from.transform.rotation;
			foreach (Component c in from.mComponents)
			{
				if (c is Transform || c.mGone) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in from.transform.mChildren)
			{
				GameObject kid = CloneTree(child.gameObject, map, pairs);
				kid.transform.parent = go.transform;
				kid.transform.localPosition = child.localPosition;
			}
			return go;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null)
			{
				Object copy = original.Copy();
				copy.mDestroyed = copy.mGone = false;
				CopyFields(original, copy, new Dictionary<Object, Object>());
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<(Component, Component)> pairs = new List<(Component, Component)>();
			GameObject result = CloneTree(root, map, pairs);
			bool active = result.mActive;
			result.mActive = false;
			foreach ((Component from, Component to) in pairs)
			{
				CopyFields(from, to, map);
				if (from is Behaviour fb) typeof(Behaviour).GetField("mEnabled", All).SetValue(to, fb.enabled);
			}
			result.transform.position = position ?? root.transform.position;
			result.transform.rotation = rotation ?? root.transform.rotation;
			result.mActive = active;
			Refresh(result);
			return map[original];
		}
	}
}
