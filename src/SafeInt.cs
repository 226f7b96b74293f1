/*
 * An int kept masked in memory, so that its plain value can't be found there; GetValue gives it back.
 * Both the mask and the masked value are saved, so a saved SafeInt loads back the same.
 */
using UnityEngine;

[System.Serializable]
public struct SafeInt {
	[SerializeField] int mask;
	[SerializeField] int masked;

	public SafeInt(int value) {
		mask = new System.Random().Next();
		masked = value ^ mask;
	}

	public int GetValue() {
		return masked ^ mask;
	}

	public static SafeInt operator +(SafeInt a, SafeInt b) {
		return new SafeInt(a.GetValue() + b.GetValue());
	}
}
