/*
 * Holds a value and raises OnValueChange when the Value setter changes it. SetSilently stores a
 * value without raising the event.
 */
using System;

public class ObservedValue<T> {
	private T currentValue;
	public event Action OnValueChange;

	public ObservedValue(T initialValue) {
		this.currentValue = initialValue;
	}

	public T Value {
		get {
			return currentValue;
		}
		set {
			// The static Equals handles null, and setting an equal value raises no event.
			if(!Equals(this.currentValue, value)) {
				this.currentValue = value;
				if(OnValueChange != null) {
					OnValueChange();
				}
			}
		}
	}

	public void SetSilently(T value) {
		this.currentValue = value;
	}
}
