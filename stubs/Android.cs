/*
 * Plain stand-in for the Android activity behind UnityEngine's AndroidJavaClass and AndroidJavaObject:
 * there is no Java VM and no ad service here. A call is printed; nothing else happens.
 */
using System;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		readonly string className;

		public AndroidJavaObject(string className) {
			this.className = className;
		}

		public T GetStatic<T>(string fieldName) {
			return (T)(object)new AndroidJavaObject(className + "." + fieldName);
		}

		public void Call(string methodName, params object[] args) {
			Console.WriteLine("Android: " + className + "." + methodName + "()");
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
