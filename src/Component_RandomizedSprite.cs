/*
 * On Awake, picks one sprite from the array at random.
 */
using UnityEngine;

public class Component_RandomizedSprite : MonoBehaviour
{
	// === Parameters =============================================================
	public SpriteRenderer spriteRenderer = null;
	public Sprite[] sprites = null;

	// === Monobehaviour Functions ================================================
	void Awake()
	{
		// The integer Random.Range excludes its maximum, so the index runs from 0 to Length - 1.
		spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
	}
}
