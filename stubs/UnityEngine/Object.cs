// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and behaviours,
// with the life cycle the scripts rely on. No renderer, physics engine or sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public class SerializePrivateVariablesAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		public string name = string.Empty;
		internal bool destroyed;

		/// <summary>A destroyed object tests false and equals null, as in the engine.</summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Destroys at the end of the frame, as the engine does.</summary>
		public static void Destroy(Object obj)
		{
			if (obj) Engine.DestroyLater(obj);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>Copies the whole hierarchy with its components; references inside it point at the copies.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			GameObject copy = CopyObject(source, null, map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Engine.Created(copy);
			if (original is GameObject) return copy;
			return (Object)map[original];
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name, false);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.SetParentSilently(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType());
				cc.name = copy.name;
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children.ToArray())
				CopyObject(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>
		/// Every instance field of the component's own types above Component is copied, private and
		/// unserialized ones included; Unity's Instantiate copies only serialized fields and leaves
		/// the rest at their initial values.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					object mapped;
					if (v != null && map.TryGetValue(v, out mapped)) v = mapped;
					else if (v is Array && !(v is byte[]) && f.FieldType.GetElementType() != null)
					{
						var a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							object e = a.GetValue(i);
							if (e != null && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
						}
						v = a;
					}
					else if (v is IList && f.FieldType.IsGenericType && !f.IsInitOnly)
					{
						var l = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in (IList)v) l.Add(e != null && map.TryGetValue(e, out mapped) ? mapped : e);
						v = l;
					}
					if (!f.IsInitOnly) f.SetValue(to, v);
				}
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			// Only components are searched, so asking for GameObject finds nothing here, while
			// Unity also finds game objects.
			return Engine.AllComponents().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.AllComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : ((Component)target).gameObject;
			go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		public int layer;
		/// <summary>
		/// Any string can be set as a tag here; Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { Engine.Created(this); }

		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeSelf = active;
			transform = new Transform();
			transform.gameObject = this;
			transform.name = name;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (destroyed || activeSelf == value) return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			// The engine's serializer never leaves a public array, list or string empty.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && !f.IsInitOnly && (f.FieldType.IsArray || f.FieldType == typeof(string) || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : f.FieldType == typeof(string) ? string.Empty : Activator.CreateInstance(f.FieldType));
			Engine.Created(this);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go.components) if (c is T && !c.destroyed) list.Add((T)(object)c);
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(this, methodName, value, value != null) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			for (Transform t = transform; t != null; t = t.parent)
				found |= Messages.Send(t.gameObject, methodName, value, value != null);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (GameObject go in GetComponentsInChildren<Transform>().Select(t => t.gameObject))
				found |= Messages.Send(go, methodName, value, value != null);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(methodName, value, options); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		internal bool awoken, started, running;

		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (gameObject != null) Engine.Refresh(gameObject); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.Owner == this && i.Method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.Owner == this && i.Method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.Owner == this); }
	}

	/// <summary>Calls script methods by name, as the engine's messages and callbacks do.</summary>
	public static class Messages
	{
		static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (!cache.TryGetValue(key, out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract));
				cache[key] = found = list.ToArray();
			}
			return found;
		}

		/// <summary>Calls the method on one behaviour; false when it has none that takes the value.</summary>
		public static bool Call(Component target, string name, object value, bool hasValue, out object result)
		{
			result = null;
			MethodInfo[] methods = Find(target.GetType(), name);
			MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && hasValue && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? methods.FirstOrDefault(m => m.GetParameters().Length == 1 && !hasValue && !m.GetParameters()[0].ParameterType.IsValueType)
				?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (method == null) return false;
			try
			{
				result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : new object[0]);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		public static bool Call(Component target, string name)
		{
			object result;
			bool found = Call(target, name, null, false, out result);
			if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			return found;
		}

		/// <summary>Sends to every enabled script of the object.</summary>
		public static bool Send(GameObject go, string name, object value, bool hasValue)
		{
			bool found = false;
			if (!go) return false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				object result;
				if (Call(c, name, value, hasValue, out result))
				{
					found = true;
					if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
				}
			}
			return found;
		}
	}
}
