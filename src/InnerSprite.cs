using System;
using UnityEngine;

/// <summary>
/// Will cause a Sprite that is on teh same Game Object as this component to
/// count as an inner sprite when collecting inner sprites
/// </summary>
public class InnerSprite : MonoBehaviour 
{

}
