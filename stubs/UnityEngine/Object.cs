// Plain stand-in of the Unity engine: the object model (Object, GameObject, Component,
// Transform, MonoBehaviour and coroutines). No rendering; lifecycle calls run from Engine.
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
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Clone(go, null);
			if (original is Component c)
			{
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				Clone(c.gameObject, map);
				return (Object)map[c];
			}
			var copy = (Object)original.MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		// Clones the tree, then points every field that referred into the original tree at the
		// clone; lists and arrays are copied with their elements re-pointed.
		static GameObject Clone(GameObject original, Dictionary<object, object> map)
		{
			map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(original, map, pairs);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			Engine.AddRoot(root);
			return root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name, src.transform is RectTransform, false);
			dst.activeSelf = src.activeSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			src.transform.CopyTo(dst.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = dst;
				dst.components.Add(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in src.transform.children)
				CloneTree(child.gameObject, map, pairs).transform.Attach(dst.transform);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array array && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in list) copy.Add(Remap(o, map));
				return copy;
			}
			// Any other value comes back unchanged, so a field that holds an instance of a plain
			// serializable class is shared by the original and the clone, whereas Unity copies
			// such an instance by value.
			return value;
		}

		/// <summary>
		/// Destruction takes effect at once, so the object compares equal to null right after this
		/// call, while Unity delays Destroy until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go) go.Destroy();
			else if (obj is Component c && !(c is Transform))
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour mb) Engine.Refresh(mb);
			}
			else obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			// Unity applies DontDestroyOnLoad only to root objects and warns otherwise; here a
			// child marks its whole root tree to be kept.
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad, isAsset, dying, isRoot;
		public bool activeSelf { get; internal set; }
		public Transform transform { get; }

		public GameObject(string name) : this(name, false, true) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
		{
			foreach (Type t in components)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		internal GameObject(string name, bool rect, bool inScene)
		{
			this.name = name;
			activeSelf = true;
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene) Engine.AddRoot(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// Live: active in a loaded scene, neither an asset (prefab) nor being destroyed.
		internal bool Live
		{
			get
			{
				if (destroyed || dying || !activeSelf) return false;
				Transform p = transform.parent;
				return p == null ? !isAsset && isRoot : p.gameObject.Live;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(this);
			return c;
		}

		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		internal void Destroy()
		{
			dying = true;
			Engine.Refresh(this);
			MarkDestroyed(this);
			transform.Detach();
			Engine.RemoveRoot(this);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		// Engine bookkeeping for MonoBehaviours; never copied by Instantiate.
		internal bool awoken, isOn, started;

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
		}
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.Live)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Coroutine co = StartCoroutine((IEnumerator)method.Invoke(this, null));
			if (co != null) co.name = methodName;
			return co;
		}

		// Only coroutines started by name can be stopped by name.
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.name == methodName); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Vector3 position
		{
			// Only the parents' positions are added, so a parent's localScale and localEulerAngles
			// have no effect on its children here, unlike Unity, where position accounts for the
			// parents' rotation and scale.
			get { return parentField == null ? localPosition : parentField.position + localPosition; }
			set { localPosition = parentField == null ? value : value - parentField.position; }
		}

		public Transform parent { get { return parentField; } }
		public Transform root { get { return parentField == null ? this : parentField.root; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			Detach();
			if (p == null) Engine.AddRoot(gameObject);
			else
			{
				Engine.RemoveRoot(gameObject);
				Attach(p);
			}
			if (worldPositionStays) position = world;
			Engine.Refresh(gameObject);
		}

		internal void Attach(Transform p)
		{
			parentField = p;
			p.children.Add(this);
		}

		internal void Detach()
		{
			if (parentField != null) parentField.children.Remove(this);
			parentField = null;
		}

		internal virtual void CopyTo(Transform t)
		{
			t.localPosition = localPosition;
			t.localScale = localScale;
			t.localEulerAngles = localEulerAngles;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition, sizeDelta, offsetMin, offsetMax;

		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			var r = (RectTransform)t;
			r.anchoredPosition = anchoredPosition;
			r.sizeDelta = sizeDelta;
			r.offsetMin = offsetMin;
			r.offsetMax = offsetMax;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal int frame;
		internal double resumeAt;
		internal bool done;
		internal string name;
	}
}
