using UnityEngine;

/// <summary>
/// Marks a serialized field that the inspector shows but doesn't let anyone edit.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
