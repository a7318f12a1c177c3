// Stand-in for the Unity engine (plain: no drawing, sound or physics): objects, components, behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed, mGone;
		string mName;
		public virtual string name { get { return mName ?? string.Empty; } set { mName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.mGone; }
		public static bool operator ==(Object a, Object b) { bool da = Dead(a), db = Dead(b); return da || db ? da && db : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o == null ? mGone : o is Object ob && this == ob; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.mKeep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActive = true, mPrefab, mKeep;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.Objects.Add(this);
		}

		internal void Attach(Component c) { c.gameObject = this; mComponents.Add(c); }

		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy { get { return mActive && !mPrefab && !mDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			mActive = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.InitFields(c, 0);
			Attach(c);
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (!c.mGone && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>()
		{
			List<T> result = new List<T>();
			Collect(this, result);
			return result.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> result)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.mComponents)
				if (!c.mGone && c is T t) result.Add(t);
			foreach (Transform child in go.transform.mChildren)
				Collect(child.gameObject, result);
		}

		/// <summary>
		/// A name that no behaviour has does nothing here; Unity's SendMessage logs an error by
		/// default when the message finds no receiver.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour b && !b.mDestroyed) Engine.Send(b, methodName);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set { if (mEnabled == value) return; mEnabled = value; if (gameObject != null) Engine.Refresh(gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted, mOn;

		public void Invoke(string methodName, float time) { Engine.Invokes.Add(new Engine.Call { mTarget = this, mMethod = methodName, mAt = Time.time + time }); }

		/// <summary>
		/// The first step runs even when the object is inactive; Unity refuses to start a coroutine
		/// on an inactive object and logs an error instead.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { mOwner = this, mBody = routine };
			Engine.Step(r);
			return new Coroutine();
		}
	}

	public class Coroutine { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return (T)Engine.InitFields(new T(), 0); }
	}

	public class Transform : Component
	{
		Vector3 mLocal;
		Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();

		/// <summary>
		/// Rotation is kept per transform and never combined with the parent's, so turning a parent
		/// leaves its children's rotation and offsets unturned; in Unity children turn with their
		/// parent.
		/// </summary>
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localPosition { get { return mLocal; } set { mLocal = value; } }
		public Vector3 position
		{
			// World position here is the parent's position plus the local offset; Unity also
			// rotates and scales that offset by the parent.
			get { return mParent == null ? mLocal : mParent.position + mLocal; }
			set { mLocal = mParent == null ? value : value - mParent.position; }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (value == mParent) return;
				for (Transform t = value; t != null; t = t.mParent)
					if (t == this) return;
				Vector3 world = position;
				if (mParent != null) mParent.mChildren.Remove(this);
				mParent = value;
				if (value != null) value.mChildren.Add(this);
				position = world;
				Engine.Refresh(gameObject);
			}
		}

		internal void Detach() { if (mParent != null) mParent.mChildren.Remove(this); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
