/*
 * Every five seconds, spawns a cloud prefab at a random point inside the bounding box of this
 * object's mesh, starting from Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnClouds : MonoBehaviour
{
	public GameObject cloudPrefab;
	private Vector3 minPos;
	private Vector3 maxPos;
	private float spawnTimeDelay = 5f;

	private	void Awake()
	{
		// The world-space bounds are read once here, so moving this object later does not move the
		// spawn box.
		minPos = GetComponent<MeshRenderer>().bounds.min;
		maxPos = GetComponent<MeshRenderer>().bounds.max;
		StartCoroutine(SpawnCloud());
	}

	private IEnumerator SpawnCloud()
	{
		while(true)
		{
			Instantiate(cloudPrefab, RandomPos(), Quaternion.identity);
			yield return new WaitForSeconds(spawnTimeDelay);
			SpawnCloud();
		}
	}

	private Vector3 RandomPos()
	{
		float randX = Random.Range(minPos.x, maxPos.x);
		float yPos = Random.Range(minPos.y, maxPos.y);
		float randZ = Random.Range(minPos.z, maxPos.z);
		return new Vector3(randX, yPos, randZ);
	}
}
