/*
 * An empty MonoBehaviour with no fields or methods, so it does nothing at runtime.
 */
using UnityEngine;

public class Component_SpellButtonData : MonoBehaviour
{
}
