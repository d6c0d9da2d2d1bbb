// Stand-in for the Unity engine's Android bridge. The Java side is not in this project: each Call
// is recorded as "class.method" for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class AndroidJNI {
		public static int AttachCurrentThread () { return 0; }
	}

	public class AndroidJavaObject : IDisposable {
		public static readonly List<string> calls = new List<string> ();
		readonly string className;

		public AndroidJavaObject (string className) { this.className = className; }

		/// <summary>A static field holds an object of the same class.</summary>
		public T GetStatic<T> (string fieldName) { return (T)(object)new AndroidJavaObject (className); }
		public void Call (string methodName, params object[] args) { calls.Add (className + "." + methodName); }
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) { }
	}
}
