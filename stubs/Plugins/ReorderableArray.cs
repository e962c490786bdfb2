// Stands in for the ReorderableArray editor plug-in's attribute ([ReorderableArray] on array fields, as in
// AudioManager.cs). It only changes how the engine's inspector draws the array; the field stays a plain array.
using UnityEngine;

public class ReorderableArrayAttribute : PropertyAttribute
{
}
