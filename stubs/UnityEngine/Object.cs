// Stand-in for the Unity engine: objects, components and the transform hierarchy. Nothing renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>Clones the whole object with its children, as Unity does; an active clone wakes at once.</summary>
		public static T Instantiate<T>(T original, Transform parent = null) where T : Object
		{
			var map = new Dictionary<object, object>();
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = Host.Copy(source, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component from)
				{
					Host.CopyFields(from, pair.Value, map);
				}
			}
			copy.transform.SetParent(parent);
			copy.SetActive(source.activeSelf);
			return (T)map[original];
		}

		/// <summary>
		/// Only marks the object. Unity destroys it at the end of the frame; here it stays listed,
		/// and FindObjectsOfType still returns its components.
		/// </summary>
		public static void Destroy(Object obj) => obj.destroyed = true;

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			Host.objects.Add(this);
			Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
			{
				AddComponent(type);
			}
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal Component Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Host.behaviours.Add(behaviour);
				if (activeInHierarchy)
				{
					Host.Wake(behaviour);
				}
			}
			return component;
		}

		public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type));
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
			{
				Host.Wake(this);
			}
			else if (was && !activeInHierarchy)
			{
				// As in Unity, a switched-off object's coroutines stop.
				Host.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
			}
		}

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		/// <summary>Calls the named message on every script of this object, as Unity sends it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				Host.Send(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name => owner.name;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
	}

	public class Transform : Component
	{
		[SerializeField] Vector3 local;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => local; set => local = value; }

		public Vector3 position
		{
			// Adds only the parent's position, unlike Unity, whose world position also applies the
			// parents' rotation and scale.
			get => parent == null ? local : parent.position + local;
			set => local = parent == null ? value : value - parent.position;
		}

		public Transform parent => parentTransform;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches direct children by name only, while Unity also accepts a slash-separated path.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

		/// <summary>Keeps the local position.</summary>
		public void SetParent(Transform parent)
		{
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 size;
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta { get => size; set => size = value; }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				bool was = isEnabled;
				isEnabled = value;
				// Only a switch from off to on sends a message here; Unity also calls OnDisable
				// when a live script is switched off.
				if (!was && value && this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
				{
					Host.Send(behaviour, "OnEnable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal bool Live => !destroyed && awoken && enabled && gameObject.activeInHierarchy;

		public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
	}

	public class ScriptableObject : Object { }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class CreateAssetMenuAttribute : Attribute
	{
		public string fileName, menuName;
		public int order;
	}
}
