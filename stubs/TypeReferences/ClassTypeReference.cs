// Stand-in for the TypeReferences asset (serializable references to classes): only what src/ uses,
// ClassTypeReference (holds a System.Type, converts to and from it) and the ClassExtends inspector filter.
// In data files a reference is written as a JSON string holding the class's full name, e.g. "GamePanel" or
// "UIManager.Panel" (an assembly-qualified name works too), which `new ClassTypeReference(string)` resolves;
// the object form {"_classRef": "GamePanel"} (the serialized field) works too and resolves on first use.
using System;
using System.Reflection;
using UnityEngine;

namespace TypeReferences
{
	[Serializable]
	public class ClassTypeReference
	{
		[SerializeField] private string _classRef;
		private Type type;

		public ClassTypeReference()
		{
		}

		public ClassTypeReference(Type type)
		{
			Type = type;
		}

		/// <summary>Resolves a full or assembly-qualified class name through the loaded assemblies; throws if no such class.</summary>
		public ClassTypeReference(string typeName)
		{
			_classRef = typeName;
			type = Resolve(typeName);
			if (type == null)
			{
				throw new ArgumentException("ClassTypeReference: no class named '" + typeName + "'");
			}
		}

		public Type Type
		{
			get
			{
				if (type == null && !string.IsNullOrEmpty(_classRef))
				{
					type = Resolve(_classRef);
				}
				return type;
			}
			set
			{
				type = value;
				_classRef = value == null ? null : value.FullName;
			}
		}

		public static implicit operator Type(ClassTypeReference reference)
		{
			return reference == null ? null : reference.Type;
		}

		public static implicit operator ClassTypeReference(Type type)
		{
			return new ClassTypeReference(type);
		}

		public override string ToString()
		{
			return Type == null ? "(None)" : Type.FullName;
		}

		private static Type Resolve(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			Type t = Type.GetType(typeName);
			if (t != null)
			{
				return t;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = assembly.GetType(typeName);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}
	}

	/// <summary>Inspector filter: the referenced class must derive from the given type. Kept as a marker only.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class ClassExtendsAttribute : Attribute
	{
		public ClassExtendsAttribute(Type baseType)
		{
			BaseType = baseType;
		}

		public Type BaseType { get; private set; }
	}
}
