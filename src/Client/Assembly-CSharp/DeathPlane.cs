/*
 * A trigger volume that spawns a death effect at any sheep-tagged object entering it and kills
 * that sheep.
 */
using UnityEngine;

public class DeathPlane : MonoBehaviour
{
	public GameObject deathParticle;

	private void OnTriggerEnter(Collider col)
	{
		if(col.transform.tag == "sheep")
		{
			Instantiate(deathParticle, col.transform.position, Quaternion.identity);
			col.transform.GetComponent<SheepMovement>().Kill();
		}
	}
}
