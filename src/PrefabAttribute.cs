using System;

/// <summary>
/// Names the prefab in Resources that a GameEngineSingleton is made from; an empty or missing name
/// means the prefab carries the class name.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
	public readonly string name;

	public PrefabAttribute()
	{
	}

	public PrefabAttribute(string name)
	{
		this.name = name;
	}
}
