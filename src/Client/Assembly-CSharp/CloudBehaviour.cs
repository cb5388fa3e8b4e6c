/*
 * Shows one randomly chosen cloud variant, drifts it along its local right axis at 3 units per
 * second, and destroys it after 60 seconds.
 */
using UnityEngine;

public class CloudBehaviour : MonoBehaviour
{
	public GameObject[] cloudObjects;
	private float aliveTimer = 0;
	private float cloudAliveTime = 60;
	private float movementSpeed = 3;

	private void Start ()
	{
		cloudObjects[Random.Range(0, cloudObjects.Length)].SetActive(true);
	}

	private void Update ()
	{
		aliveTimer += Time.deltaTime;
		if(aliveTimer >= cloudAliveTime)
			Destroy(gameObject);


		transform.Translate(Vector3.right * movementSpeed * Time.deltaTime);
	}
}
