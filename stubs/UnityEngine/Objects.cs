// Stand-in for the game engine: objects, components, the transform hierarchy and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ? ReferenceEquals(this, o) : (o == null && IsNull(this));
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (!IsNull(obj)) Host.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		/// <summary>
		/// Casts to GameObject, so passing a component throws InvalidCastException in this stub,
		/// whereas Unity also clones a component and returns the copy on the clone.
		/// </summary>
		public static Object Instantiate(Object original) => Cloner.Instantiate((GameObject)original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate((GameObject)original, position, rotation);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			Attach(new Transform(), false);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// its tag list.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			activeFlag = value;
			if (value && activeInHierarchy) Host.AwakeTree(this);
		}

		internal Component Attach(Component c, bool wake)
		{
			c.owner = this;
			components.Add(c);
			Host.components.Add(c);
			Serializer.FillDefaults(c);
			if (wake) Host.AwakeOne(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)Attach((Component)Activator.CreateInstance(typeof(T), true), true);

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (!c.destroyed && c is T t) return t;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			if (!activeInHierarchy) return null;
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();
		public Collider collider => GetComponent<Collider>();

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Messages.Send(this, methodName, Args(value));
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static object[] Args(object value) => value == null ? new object[0] : new[] { value };

		static bool Broadcast(GameObject go, string methodName, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool received = Messages.Send(go, methodName, Args(value));
			foreach (Transform child in go.transform.children.ToArray())
				received |= Broadcast(child.gameObject, methodName, value);
			return received;
		}

		/// <summary>
		/// Compares only each object's own name, so a path such as "a/b" finds nothing here, unlike
		/// Unity, which walks the hierarchy when the name holds a slash.
		/// </summary>
		public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		/// <summary>
		/// An undefined tag gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() where T : class => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => owner.GetComponentInChildren<T>();
		public Renderer renderer => owner.renderer;
		public Animation animation => owner.animation;
		public Collider collider => owner.collider;
		public void SendMessage(string methodName) => owner.SendMessage(methodName);
		public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object value) => owner.BroadcastMessage(methodName, value);

		/// <summary>Engine components copy their own state when their object is instantiated.</summary>
		internal virtual void CopyFrom(Component source, Func<object, object> map) { Serializer.CopyAllFields(source, this, map); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, where Unity has a property, so setting it runs no code of its own.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Runs the routine to its first yield at once; the host resumes it every frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine };
			coroutines.Add(c);
			c.Step();
			return c;
		}

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			enabled = ((Behaviour)source).enabled;
			Serializer.CopySerialized(source, this, map);
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal bool done;

		/// <summary>
		/// Only WWW and AsyncOperation values are waited on; any other yielded value, such as a
		/// nested Coroutine, counts as ready at once, whereas Unity waits for a nested coroutine to
		/// finish.
		/// </summary>
		internal bool Ready()
		{
			object wait = routine.Current;
			if (wait is WWW www) return www.isDone;
			if (wait is AsyncOperation op) return op.isDone;
			return true;
		}

		internal void Step()
		{
			try { done = !routine.MoveNext(); }
			catch (Exception e) { done = true; Debug.LogError(e.ToString()); }
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			Transform t = (Transform)source;
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				SetParentKeepLocal(value);
				position = p; rotation = r;
				if (gameObject.activeInHierarchy) Host.AwakeTree(gameObject);
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}

		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) { position += rotation * translation; }
		/// <summary>Turns about the object's own axes.</summary>
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }

		/// <summary>Walks children by name, inactive ones included; "a/b" walks a path.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
				if (current == null) return null;
			}
			return current;
		}
	}

	/// <summary>Finds and calls script message methods by name, private and inherited ones included.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[0];
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo[] declared = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).ToArray();
				if (declared.Length > 0) { found = declared; break; }
			}
			cache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the method on one behaviour; false when it has none that fits the values.</summary>
		internal static bool Call(Component target, string name, params object[] args)
		{
			if (!(target is MonoBehaviour) || target.destroyed) return false;
			MethodInfo[] methods = Find(target.GetType(), name);
			MethodInfo method = methods.FirstOrDefault(m => Fits(m, args))
				?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
				?? methods.FirstOrDefault(m => args.Length == 0 && Fits(m, new object[] { null }));
			if (method == null) return false;
			object[] values = method.GetParameters().Length == 0 ? null : (args.Length == 0 ? new object[] { null } : args);
			try
			{
				method.Invoke(target, values);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		static bool Fits(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}

		internal static bool Send(GameObject go, string name, params object[] args)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
				received |= Call(c, name, args);
			return received;
		}
	}
}
