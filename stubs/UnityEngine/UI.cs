// Plain stand-in of the Unity engine: the UI components, events, the event system's raycaster,
// and the scene-management and social-platform namespaces that the scripts import.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent<T0>
	{
		readonly List<Action<T0>> listeners = new List<Action<T0>>();
		public void AddListener(Action<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg)
		{
			foreach (Action<T0> call in listeners.ToArray()) call(arg);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Math.Clamp(value, 0f, 1f); }
		}
		public void SetNativeSize() { }
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	// Setting isOn to a new value fires onValueChanged, as a tap on the toggle does.
	public class Toggle : Behaviour
	{
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();
		[SerializeField] bool m_IsOn;
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class Physics2DRaycaster : MonoBehaviour { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform { }
}
