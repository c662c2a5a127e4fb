// Stand-in for the Unity engine: the host's part. It runs frames (Start, Update, coroutines), sends the
// lifecycle messages, clones objects, fills serialized fields as a saved scene would, and clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public int frame;
			public float wake;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Routine> routines = new List<Routine>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>One frame of the given length: Start where due, then Update, then the coroutines that wait no more.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> live = behaviours.Where(b => b.Live).ToList();
			foreach (MonoBehaviour behaviour in live.Where(b => !b.started && b.Live))
			{
				behaviour.started = true;
				if (Send(behaviour, "Start") is IEnumerator routine)
				{
					Run(behaviour, routine);
				}
			}
			foreach (MonoBehaviour behaviour in live.Where(b => b.Live))
			{
				Send(behaviour, "Update");
			}
			foreach (Routine routine in routines.ToList())
			{
				if (routines.Contains(routine) && routine.frame < Time.frameCount && Time.time >= routine.wake - 1e-4f)
				{
					Step(routine);
				}
			}
		}

		/// <summary>Sets a field by name, as the saved scene holds it.</summary>
		public static void Set(object target, string field, object value)
		{
			Type type = target.GetType();
			while (type.GetField(field, Declared) == null)
			{
				type = type.BaseType;
			}
			type.GetField(field, Declared).SetValue(target, value);
		}

		/// <summary>A mouse message (OnMouseDown, OnMouseEnter, OnMouseExit) reaches only an object with an enabled Collider2D.</summary>
		public static void Mouse(GameObject target, string message)
		{
			if (target.GetComponent<Collider2D>()?.enabled == true)
			{
				target.SendMessage(message);
			}
		}

		/// <summary>Destroys the whole scene, as loading a new level does.</summary>
		public static void Clear()
		{
			foreach (GameObject gameObject in objects)
			{
				gameObject.destroyed = true;
				gameObject.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
		}

		internal static void Run(MonoBehaviour owner, IEnumerator enumerator)
		{
			var routine = new Routine { owner = owner };
			routine.stack.Push(enumerator);
			routines.Add(routine);
			Step(routine);
		}

		static void Step(Routine routine)
		{
			while (routine.stack.Count > 0)
			{
				IEnumerator top = routine.stack.Peek();
				if (!top.MoveNext())
				{
					routine.stack.Pop();
				}
				else if (top.Current is IEnumerator nested)
				{
					routine.stack.Push(nested);
				}
				else
				{
					routine.frame = Time.frameCount;
					routine.wake = Time.time + (top.Current is WaitForSeconds wait ? wait.seconds : 0f);
					return;
				}
			}
			routines.Remove(routine);
		}

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
			{
				Send(behaviour, "OnEnable");
			}
		}

		internal static void Wake(GameObject gameObject)
		{
			foreach (GameObject g in gameObject.Tree().Where(g => g.activeInHierarchy).ToList())
			{
				g.components.OfType<MonoBehaviour>().ToList().ForEach(Wake);
			}
		}

		/// <summary>Calls a message method found by name from the most-derived type upward; what it throws goes on up.</summary>
		internal static object Send(MonoBehaviour behaviour, string name, object value = null)
		{
			for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(name, Declared);
				if (method != null)
				{
					object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
					return method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
				}
			}
			return null;
		}

		internal static GameObject Copy(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform.GetType());
			copy.active = false;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components.Skip(1))
			{
				map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = Copy(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform);
				childCopy.active = child.gameObject.active;
			}
			return copy;
		}

		/// <summary>Copies the serialized fields (public or [SerializeField]) only; references into the cloned hierarchy point at the clone.</summary>
		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(Declared))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
					{
						field.SetValue(to, Map(field.GetValue(from), map));
					}
				}
			}
		}

		static object Map(object value, Dictionary<object, object> map)
		{
			if (value != null && map.TryGetValue(value, out object mapped))
			{
				return mapped;
			}
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Map(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Map(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
