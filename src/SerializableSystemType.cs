using System;
using UnityEngine;

// A System.Type kept by name so that it can be serialized.
[Serializable]
public class SerializableSystemType
{
	// The type's full name (enough for the game's own types) or its assembly-qualified name.
	[SerializeField] private string typeName = string.Empty;

	[NonSerialized] private Type systemType;

	public SerializableSystemType(Type type)
	{
		typeName = type.AssemblyQualifiedName;
		systemType = type;
	}

	// Null when no loaded type has that name.
	public Type SystemType
	{
		get
		{
			if (systemType == null && !string.IsNullOrEmpty(typeName))
			{
				systemType = Type.GetType(typeName);
			}
			return systemType;
		}
	}
}
