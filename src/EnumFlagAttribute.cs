/*
 * Unity property attribute for enum fields, optionally storing an enum name.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {
	public string enumName;

	public EnumFlagAttribute()
	{
	}

	public EnumFlagAttribute(string name)
	{
		enumName = name;
	}
}
