/*
 * Hides its game object on start whenever the local month is not December.
 */
using UnityEngine;
using System;

public class ChristmasHat : MonoBehaviour 
{
	const int DECEMBER = 12;

	void Start()
	{
		CheckForRemoval();
	}

	void CheckForRemoval()
	{
		if (DateTime.Now.Month != DECEMBER)
		{
			gameObject.SetActive(false);
			return;
		}
	}
}
