// Stand-in of the Unity engine (UnityEngine): objects, components, transforms and script life.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get => objectName; set => objectName = value; }
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public override string ToString() => name;

		public static Object Instantiate(Object original)
		{
			var go = original is Component c ? c.gameObject : (GameObject)original;
			var clone = go.CloneTree(null);
			clone.transform.position = go.transform.position;
			clone.transform.rotation = go.transform.rotation;
			clone.name = go.name + "(Clone)";
			clone.ComeToLife();
			return original is Component oc ? clone.GetComponent(oc.GetType()) : clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var o = Instantiate(original);
			var t = o is Component c ? c.transform : ((GameObject)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static void Destroy(Object obj)
		{
			var go = obj is Component c ? c.gameObject : obj as GameObject;
			// Unlike Unity, which removes only the given component and waits until the end of the
			// frame, this stub at once destroys the whole GameObject tree of any component or
			// object passed in.
			if (go == null || go.destroyed) return;
			go.transform.parent = null;
			go.DestroyTree();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool live;
		bool isActive = true;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true)
		{
			// Unity puts every new GameObject in the scene at once; this stub does so only when
			// Host.MakingPrefabs is false.
			if (!Host.MakingPrefabs) ComeToLife();
		}

		// A bare object for a copy, which comes to life once its components are there.
		internal GameObject(string name, bool withTransform)
		{
			this.name = name;
			if (withTransform) transform = AddComponent<Transform>();
		}

		public bool active { get => isActive; set => isActive = value; }

		public void SetActiveRecursively(bool state)
		{
			isActive = state;
			foreach (var child in transform.children) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			if (c is Transform t) transform = t;
			components.Add(c);
			if (live && c is MonoBehaviour mb) mb.Wake();
			return c;
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponentInChildren(Type type)
		{
			// Unity skips objects that are inactive in the hierarchy; this stub checks only each
			// object's own flag, so an active child under an inactive parent can still be found.
			if (isActive && GetComponent(type) is Component c) return c;
			foreach (var child in transform.children)
				if (child.gameObject.GetComponentInChildren(type) is Component found) return found;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));

		/// <summary>
		/// Unity returns every matching component on each object; this stub takes at most one per
		/// object, the first that GetComponent finds.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component =>
			(isActive && GetComponent<T>() is T c ? new[] { c } : new T[0]).Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

		/// <summary>
		/// Unity throws for a tag that is not defined; this stub returns null for any tag that no
		/// live, active object carries.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) =>
			Host.objects.Find(o => o.isActive && !o.destroyed && o.tag == tag);

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var mb in components.FindAll(c => c is MonoBehaviour))
				received |= ((MonoBehaviour)mb).Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Host.Print($"SendMessage {methodName} has no receiver!");
		}

		public Collider collider => GetComponent<Collider>();
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();
		public Camera camera => GetComponent<Camera>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		internal GameObject CloneTree(Transform parent)
		{
			var go = new GameObject(name, false) { tag = tag, layer = layer, isActive = isActive };
			foreach (var c in components)
			{
				var copy = c.CloneFor(go);
				go.components.Add(copy);
				if (copy is Transform t) go.transform = t;
			}
			if (parent != null) go.transform.Attach(parent);
			foreach (var child in transform.children) child.gameObject.CloneTree(go.transform);
			return go;
		}

		internal void ComeToLife()
		{
			if (live) return;
			live = true;
			Host.objects.Add(this);
			foreach (var c in components.ToArray()) if (c is MonoBehaviour mb) mb.Wake();
			foreach (var child in transform.children) child.gameObject.ComeToLife();
		}

		internal void DestroyTree()
		{
			destroyed = true;
			foreach (var c in components) c.destroyed = true;
			Host.objects.Remove(this);
			foreach (var child in transform.children.ToArray()) child.gameObject.DestroyTree();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

		public Collider collider => gameObject.collider;
		public Animation animation => gameObject.animation;
		public Renderer renderer => gameObject.renderer;
		public Light light => gameObject.light;
		public Camera camera => gameObject.camera;
		public GUITexture guiTexture => gameObject.guiTexture;
		public AudioSource audio => gameObject.audio;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public ParticleSystem particleSystem => gameObject.particleSystem;

		internal virtual Component CloneFor(GameObject go)
		{
			var c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform p;
		internal List<Transform> children = new List<Transform>();

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Transform parent
		{
			get => p;
			set
			{
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				p?.children.Remove(this);
				p = null;
				if (value != null) Attach(value);
				position = wp;
				rotation = wr;
				var ps = p?.lossyScale ?? Vector3.one;
				ls = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
		}

		internal void Attach(Transform parent) { p = parent; parent.children.Add(this); }

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 lossyScale => p == null ? ls : Vector3.Scale(ls, p.lossyScale);

		public Vector3 position
		{
			get => p == null ? lp : p.TransformPoint(lp);
			set => lp = p == null ? value : p.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => p == null ? lr : p.rotation * lr;
			set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		public Vector3 TransformPoint(Vector3 v)
		{
			var local = lp + lr * Vector3.Scale(ls, v);
			return p == null ? local : p.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 v)
		{
			var local = Quaternion.Inverse(lr) * ((p == null ? v : p.InverseTransformPoint(v)) - lp);
			return new Vector3(local.x / ls.x, local.y / ls.y, local.z / ls.z);
		}

		public Transform FindChild(string name) => children.Find(c => c.name == name);

		internal override Component CloneFor(GameObject go)
		{
			var t = (Transform)base.CloneFor(go);
			t.p = null;
			t.children = new List<Transform>();
			return t;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal void Wake()
		{
			Call("Awake", null);
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

		// Calls a script method by name as the engine does; a routine it returns runs as a coroutine.
		internal bool Call(string methodName, object arg)
		{
			var m = Host.Find(GetType(), methodName);
			if (m == null) return false;
			var args = m.GetParameters().Length == 1 ? new[] { arg } : null;
			try
			{
				if (m.Invoke(this, args) is IEnumerator routine) StartCoroutine(routine);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Host.Report(e.InnerException, GetType().Name + "." + methodName);
			}
			return true;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }
}
