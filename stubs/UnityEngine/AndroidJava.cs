// Stand-in for the engine's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Java
// side here, so each call is recorded in AndroidJavaObject.calls and printed. The analytics events
// of the game go through it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Every call made, as "Class.method(arg, ...)".</summary>
		public static List<string> calls = new List<string>();

		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		void Record(string method, object[] args)
		{
			string call = className + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => Convert.ToString(a))) + ")";
			calls.Add(call);
			Console.WriteLine("[Android] " + call);
		}

		public void Call(string methodName, params object[] args) { Record(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return default(T); }
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
		public void Dispose() { }
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
