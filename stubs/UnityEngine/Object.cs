// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and the messages
// Unity sends them (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), run by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		internal bool _destroyed;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		// Unity's rule: a destroyed object compares equal to null
		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		// a copy goes into the scene at its root; references inside the original point at the copy
		public static Object Instantiate(Object original)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy._activeSelf = source.activeSelf;
			if (copy.activeSelf)
			{
				PlayerLoop.Activate(copy);
			}
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source._components)
			{
				if (component is Transform)
				{
					continue;
				}
				var clone = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.gameObject = copy;
				copy._components.Add(clone);
				map[component] = clone;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy._activeSelf = child.gameObject.activeSelf;
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			return copy;
		}

		// copies what Unity serializes: public fields and [SerializeField] ones
		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
					{
						continue;
					}
					object value = field.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object mapped))
					{
						value = mapped;
					}
					else if (value is Object[] array)
					{
						var copy = (Object[])array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							if (copy[i] != null && map.TryGetValue(copy[i], out Object m))
							{
								copy[i] = m;
							}
						}
						value = copy;
					}
					field.SetValue(to, value);
				}
			}
		}

		/// <summary>
		/// This stub deactivates and detaches the object at once, while Unity's Destroy waits until
		/// the end of the current frame. Code that reads the object later in the same frame sees it
		/// gone here but still alive in Unity.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy)
				{
					PlayerLoop.Deactivate(go);
				}
				go._activeSelf = false;
				go.transform.SetParent(null);
				PlayerLoop.DestroyTree(go);
			}
			else if (obj is Component c && !(obj is Transform))
			{
				if (c is MonoBehaviour b && b._live)
				{
					b.enabled = false;
				}
				c.gameObject._components.Remove(c);
				c._destroyed = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in PlayerLoop.Objects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go._components)
					{
						if (type.IsInstanceOfType(c))
						{
							return c;
						}
					}
				}
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// ToString gives only the name in this stub. Unity also appends the type in
			// parentheses, as in "Cube (UnityEngine.GameObject)".
			return name;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		private readonly Transform _transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool active)
		{
			this.name = name;
			_activeSelf = active;
			// Every object made here gets a RectTransform. In Unity, a plain new GameObject gets a
			// Transform, and only UI objects carry a RectTransform.
			_transform = new RectTransform();
			_transform.gameObject = this;
			_components.Add(_transform);
			PlayerLoop.Objects.Add(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return !_destroyed && _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_destroyed)
			{
				// Unity throws MissingReferenceException for a destroyed object. This stub throws
				// InvalidOperationException with the same message, so a catch written for Unity's
				// exception type misses it.
				throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			}
			if (value == _activeSelf)
			{
				return;
			}
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy)
			{
				if (value)
				{
					PlayerLoop.Activate(this);
				}
				else
				{
					PlayerLoop.Deactivate(this);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			_components.Add(c);
			if (activeInHierarchy)
			{
				PlayerLoop.Wake(c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component[] GetComponents()
		{
			return _components.ToArray();
		}

		/// <summary>
		/// This stub walks every parent whether it is active or not. Unity's GetComponentInParent
		/// searches only active objects unless includeInactive is passed.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go._components)
			{
				if (c is T t)
				{
					found.Add(t);
				}
			}
			foreach (Transform child in go._transform._children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		// finds an active object by name
		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.Objects)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}
	}

	// Unity's UI uses RectTransforms: here every Transform carries the RectTransform members
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localScale = Vector3.one;
		public Vector2 anchoredPosition;
		public Vector2 anchorMin;
		public Vector2 anchorMax = Vector2.one;
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			return _children[index];
		}

		public void SetParent(Transform newParent)
		{
			bool was = gameObject.activeInHierarchy;
			if (_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = newParent;
			if (newParent != null)
			{
				newParent._children.Add(this);
			}
			if (was != gameObject.activeInHierarchy)
			{
				if (was)
				{
					PlayerLoop.Deactivate(gameObject);
				}
				else
				{
					PlayerLoop.Activate(gameObject);
				}
			}
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent != null)
			{
				_parent._children.Remove(this);
				_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(_children).GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				if (this is MonoBehaviour b && gameObject.activeInHierarchy)
				{
					if (value)
					{
						PlayerLoop.Wake(b);
					}
					else
					{
						PlayerLoop.Disable(b);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _live;
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.After(time, true, () =>
			{
				if (this)
				{
					PlayerLoop.Send(this, methodName);
				}
			});
		}
	}
}
