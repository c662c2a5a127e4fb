// Stand-in for the Unity engine's UI and events: plain state, nothing draws.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() { }
	}

	public class Graphic : UIBehaviour
	{
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Selectable : UIBehaviour
	{
		public Image image;
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		/// <summary>
		/// Unity's setter also fades the checkmark graphic; here a change only stores the value and
		/// raises onValueChanged.
		/// </summary>
		public bool isOn
		{
			get => on;
			set
			{
				if (on != value)
				{
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> calls = new List<Action>();
		public void AddListener(Action call) => calls.Add(call);
		public void Invoke() => calls.ToList().ForEach(c => c());
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> calls = new List<Action<T>>();
		public void AddListener(Action<T> call) => calls.Add(call);
		public void Invoke(T value) => calls.ToList().ForEach(c => c(value));
	}
}
