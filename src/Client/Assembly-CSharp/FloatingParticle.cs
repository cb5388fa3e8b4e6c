/*
 * Moves its object up at movementSpeed while spinning it 180 degrees per second around the
 * vertical axis, and destroys it after three seconds.
 */
using UnityEngine;

public class FloatingParticle : MonoBehaviour
{
	private float passingTime;
	private int rotationSpeed = 180;
	public int movementSpeed = 5;
	private float lifeTime = 3;

	private void Update ()
	{
		passingTime += Time.deltaTime;
		if(passingTime >= lifeTime)
			Destroy(gameObject);

		transform.Translate(Vector3.up * movementSpeed * Time.deltaTime);
		transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
	}
}
