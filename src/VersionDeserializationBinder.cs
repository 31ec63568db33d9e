/*
 * Limits which types BinaryFormatter may use when SaveMgr reads or writes save data. A type name
 * is looked up first in the executing assembly and then in the assembly named in the stream. It is
 * accepted only if IsAllowedType passes, and any other type stops deserialization with a
 * SerializationException.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		if (string.IsNullOrEmpty(assemblyName) || string.IsNullOrEmpty(typeName)) {
			return null;
		}
		
		string currentAssembly = Assembly.GetExecutingAssembly().FullName;
		// The current assembly is tried first, so a type saved under a different assembly version
		// still resolves to the type in this build.
		Type type = Type.GetType(string.Format("{0}, {1}", typeName, currentAssembly));
		if (type == null) {
			type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
		}
		if (type == null || !IsAllowedType(type)) {
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
		return type;
	}
	
	private static bool IsAllowedType(Type type)
	{
		// Arrays are judged by their element type. For example, bool[] passes because bool is
		// primitive.
		if (type.IsArray) {
			return IsAllowedType(type.GetElementType());
		}
		// Delegates are rejected before the assembly check, so even the game's own delegate types
		// fail. Generic arguments are checked recursively, so List<Action> is rejected.
		if (typeof(Delegate).IsAssignableFrom(type)) {
			return false;
		}
		if (type.IsGenericType) {
			foreach (Type arg in type.GetGenericArguments()) {
				if (!IsAllowedType(arg)) {
					return false;
				}
			}
		}
		// Any type from the game's own assembly is accepted.
		if (type.Assembly == Assembly.GetExecutingAssembly()) {
			return true;
		}
		if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
			|| type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)) {
			return true;
		}
		// Types from any other library outside the core library are rejected.
		if (type.Assembly != typeof(object).Assembly) {
			return false;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) {
			return true;
		}
		// For example, System.Collections.Generic.List<int> passes once its argument int has been
		// checked.
		return type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic";
	}
}
