// Stand-in for Unity's UI, events and event triggers: the widgets hold their state as plain data,
// and UnityPlayer's typed commands click buttons and drag scrollbars.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent {
		event UnityAction calls;

		public void AddListener(UnityAction call) {
			calls += call;
		}

		public void Invoke() {
			calls?.Invoke();
		}
	}

	public class UnityEvent<T0> {
		event UnityAction<T0> calls;

		public void AddListener(UnityAction<T0> call) {
			calls += call;
		}

		public void Invoke(T0 arg0) {
			calls?.Invoke(arg0);
		}
	}
}

namespace UnityEngine.EventSystems {
	public enum EventTriggerType {
		EndDrag
	}

	public class BaseEventData {}

	public class EventTrigger : MonoBehaviour {
		public class TriggerEvent : Events.UnityEvent<BaseEventData> {}

		public class Entry {
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;

		public bool IsActive() {
			return isActiveAndEnabled;
		}
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Toggle : Selectable {
		public bool isOn;
	}

	public class Dropdown : Selectable {
		public List<string> options = new List<string>();
		public int value;

		public void AddOptions(List<string> names) {
			options.AddRange(names);
		}

		public void ClearOptions() {
			options.Clear();
			value = 0;
		}
	}

	public struct ColorBlock {
		public Color normalColor;
		public Color disabledColor;
	}

	public class Scrollbar : Selectable {
		float current;
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

		/// <summary>
		/// Setting the value clamps it to 0..1 as Unity does, but this stub has no onValueChanged
		/// event, while Unity's Scrollbar invokes onValueChanged on each change of its value.
		/// </summary>
		public float value {
			get { return current; }
			set { current = Mathf.Clamp(value, 0f, 1f); }
		}
	}
}
