/*
 * Marks a grass tile as eaten by showing its sprite with the eaten material, then hides the sprite
 * and marks the tile grown again after 300 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrassTile : MonoBehaviour
{
	private SpriteRenderer mySpriteRenderer;
	public bool isGrown = true;
	private Material matEaten;
	private float grassGrowTimer = 300f;

	private void Start ()
	{
		matEaten = Resources.Load("Materials/grass")as Material;
		mySpriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void EatGrass()
	{
		isGrown = false;
		// The sprite is visible only while the tile is eaten; GrowGrass turns it back off.
		mySpriteRenderer.enabled = true;
		mySpriteRenderer.material = matEaten;
		StartCoroutine(GrowGrass());
	}

	private IEnumerator GrowGrass()
	{
		yield return new WaitForSeconds(grassGrowTimer);
		isGrown = true;
		mySpriteRenderer.enabled = false;
	}
}
