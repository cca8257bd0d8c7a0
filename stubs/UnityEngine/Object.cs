// Stand-in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour and Transform: fake null of destroyed objects,
// components found by type or name, messages sent by method name, the serializer's defaults and clones made by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original)
		{
			Component c = original as Component;
			GameObject go = (c != null ? c.gameObject : (GameObject)original).Clone();
			return c != null ? go.GetComponent(c.GetType()) : go;
		}

		/// <summary>
		/// Destruction is immediate here: the object and a GameObject's components test as null at
		/// once; Unity defers destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Component c in go.components) c.destroyed = true;
				Player.scene.Remove(go);
			} else if (obj is Component) {
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null) go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, asset, keep;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			if (!asset) Player.scene.Add(this);
			transform = (Transform)AddComponent(typeof(Transform));
		}

		public GameObject gameObject { get { return this; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SetActive(bool value)
		{
			bool awake = value && !active;
			active = value;
			if (awake) foreach (Component c in components.ToArray()) Player.Awake(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle());
				else if (f.FieldType == typeof(string)) f.SetValue(c, "");
			}
			components.Add(c);
			if (!asset) Player.Awake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return GetComponentsInChildren<T>(); }

		/// <summary>
		/// With no hierarchy in this stub only this object's own components are scanned; Unity also
		/// searches its children.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components) if (c is T) found.Add((T)c);
			return found.ToArray();
		}

		// Calls the method of that name on every component, private ones included; Unity logs an error when none has it.
		public void SendMessage(string methodName, object value = null)
		{
			if (!Invoke(methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// With no child objects this reaches the same components as SendMessage; Unity also calls
		/// the children's.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null)
		{
			if (!Invoke(methodName, value)) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		internal bool Invoke(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MethodInfo m = Player.FindMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
				object result = m.Invoke(c, args);
				if (result is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			// Names match whole here; Unity reads a name with '/' as a hierarchy path.
			foreach (GameObject go in Player.scene) if (go.active && go.name == name) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// An undefined tag just finds nothing here; Unity throws for a tag not defined in its tag
		/// list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Player.scene.FindAll(go => go.active && go.tag == tag).ToArray();
		}

		internal GameObject Clone()
		{
			GameObject go = new GameObject(name + "(Clone)");
			go.tag = tag;
			go.active = active;
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			foreach (Component c in components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				// Every field, non-serialized ones included, is copied by reference; Unity copies
				// only serialized fields, with new arrays and lists, and retargets references
				// within the copied object to the clone.
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				n.gameObject = go;
				go.components.Add(n);
			}
			foreach (Component c in go.components.ToArray()) Player.Awake(c);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value = null) { gameObject.BroadcastMessage(methodName, value); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 forward { get { return rotation * Vector3.forward; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			c.Step();
			if (!c.done) Player.coroutines.Add(c);
			return c;
		}
	}
}
