// Stands in for the Unity engine: which fields Unity serializes, and the copy that Instantiate makes of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		// Scripts: public or [SerializeField] fields of serializable types. The stand-in's own
		// components: all their fields but the [NonSerialized] run-time state.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (_fields.TryGetValue(type, out found))
				return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (engineType || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType, 0))
						list.Add(f);
				}
			}
			found = list.ToArray();
			_fields[type] = found;
			return found;
		}

		static bool IsPlain(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
		}

		internal static bool IsCustom(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !IsPlain(t) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !t.IsAbstract && !t.IsGenericType
				&& t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly && !t.FullName.StartsWith("System.");
		}

		static bool IsSerializable(Type t, int depth)
		{
			if (IsPlain(t) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.Assembly == typeof(Object).Assembly && !t.IsArray)
				return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			Type element = ElementType(t);
			if (element != null)
				return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(element) == null && IsSerializable(element, depth);
			return IsCustom(t) && depth < MaxDepth && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
				f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, 0));
			Behaviour b = source as Behaviour;
			if (b != null)
				((Behaviour)target)._enabled = b._enabled;
		}

		// Unity turns a null string, array, list or serializable object into an empty one.
		static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (type == typeof(string))
				return value ?? "";
			if (value != null && (IsPlain(type) || type.IsValueType && !IsCustom(type)))
				return value;
			Type element = ElementType(type);
			if (type.IsArray)
			{
				Array source = value as Array;
				Array copy = Array.CreateInstance(element, source == null ? 0 : source.Length);
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Copy(source.GetValue(i), element, map, depth + 1), i);
				return copy;
			}
			if (element != null)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				if (value != null)
					foreach (object item in (IList)value)
						copy.Add(Copy(item, element, map, depth + 1));
				return copy;
			}
			if (IsCustom(type) && depth < MaxDepth)
			{
				object copy = Activator.CreateInstance(type, true);
				if (value != null)
					CopyFields(value, copy, map);
				return copy;
			}
			if (value == null && type.Assembly == typeof(Object).Assembly && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false))
				return Activator.CreateInstance(type, true);
			return value;
		}

		internal static void Normalize(object target, int depth = 0)
		{
			if (depth >= MaxDepth)
				return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v == null && !typeof(Object).IsAssignableFrom(f.FieldType))
					f.SetValue(target, Copy(null, f.FieldType, null, 0));
				else if (v != null && IsCustom(f.FieldType) && !f.FieldType.IsValueType)
					Normalize(v, depth + 1);
			}
		}
	}
}
