/*
 * Drives a sheep that wanders to random nearby points, grazes the tile where it arrives, and
 * pauses 1 to 5 seconds before picking the next point. When a farmhand catches it, its movement
 * stops and its rigidbody becomes kinematic. Shearing pays priceOfWool, swaps in the naked model
 * and regrows the wool after ten seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SheepMovement : MonoBehaviour
{
	public Transform childSheepObject;
	public GameObject sheepWool;
	public GameObject sheepNaked;
	public GameObject moneyParticle;
	public AudioSource clippingAudio;
	private Vector3 target = Vector3.zero;
	private Vector3 m_from = new Vector3(0, 15, 0); // for the waddle
	private Vector3 m_to = new Vector3(0, -15, 0);
	private float m_frequency = 2;

	private float movementSpeed = 1f;
	private float rotationSpeed = 1f;
	private float nextStepDistance = 10f; // max distanca it will move next move
	private float findSheepRadius = 10f; // the radius it will check for other entities
	private float delayTimer;
	private bool canMove = true;
	private bool timerStart;
	private float startTime; // start counting time etc

	private bool hasWool = true;
	private bool isDead = false;
	private int eatingCounter;

	private void Update ()
	{
		if(!World.Instance.isPauzed)
		{
			// While the pause timer runs, Movement is skipped; the timer ends once delayTimer
			// seconds have passed since arrival.
			if(timerStart && Time.time - startTime > delayTimer)
				timerStart = false;
	
			if(!timerStart && canMove)
				Movement();
		}	
	}

	private void Movement()
	{
		// Arrival needs an exact position match, which MoveTowards reaches on the final step by
		// returning the target itself.
		if(target == transform.position && target != Vector3.zero)
		{
			GrassTile tile = World.Instance.GetTileAt(transform.position);
			if(tile)
				tile.EatGrass();

			timerStart = true;
			startTime = Time.time;
			delayTimer = Random.Range(1f, 5f);
			// Clearing the target makes the first Movement call after the wait choose a new one.
			target = Vector3.zero;
		}
		else
		{
			if(target == Vector3.zero)
				target = NextTarget();

			if(target != Vector3.zero)
			{
				Waddle();
				CalculateRotation(target);
				CalculateMovement(target);
			}
			else
				Debug.LogError("We couldn't find a suitable target to move to!");
		}
	}

	private void CalculateMovement(Vector3 target)
	{
		float step = movementSpeed * Time.deltaTime;
		Vector3 newMovePos = Vector3.MoveTowards(transform.position, target, step);
		transform.position = newMovePos;
	}

	private void CalculateRotation(Vector3 target)
	{
		float step = rotationSpeed * Time.deltaTime;
		Vector3 targetDirection = target - transform.position;
		Vector3 newRotationDirection = Vector3.RotateTowards(transform.forward, targetDirection, step, 0.0f);
		transform.rotation = Quaternion.LookRotation(newRotationDirection);
	}

	private Vector3 NextTarget()
	{
		return RandomLocationNearby();
	}

	private Vector3 RandomLocationNearby()
	{
		float randX = Random.Range(-nextStepDistance, nextStepDistance);
		float randZ = Random.Range(-nextStepDistance, nextStepDistance);
		// Picks x and z within ±10 of the current position, so from (3,0,4) the target lands
		// anywhere in x -7..13 and z -6..14, with y fixed at 0.
		return new Vector3(transform.position.x + randX, 0, transform.position.z + randZ);
	}

	private GameObject[] FindNearbySheep()
	{
		// Gathers the object of every sheep-tagged collider within 10 units, leaving out this
		// sheep itself.
		Collider[] allColliders = Physics.OverlapSphere(transform.position, findSheepRadius);
		List<GameObject> sheepCollider = new List<GameObject>();
		foreach(Collider col in allColliders)
		{
			if(col.tag == "sheep")
			{
				if(gameObject == col.transform.gameObject)
					continue;
				sheepCollider.Add(col.transform.gameObject);
			}
		}

		return sheepCollider.ToArray();
	}

	private void Waddle()
	{
		Quaternion from = Quaternion.Euler(m_from);
		Quaternion to = Quaternion.Euler(m_to);
		float lerp = 0.5f * (1.0f + Mathf.Sin(Mathf.PI * Time.realtimeSinceStartup * m_frequency));
		childSheepObject.localRotation = Quaternion.Lerp(from,to,lerp);
	}

	private void OnCollisionEnter(Collision col)
	{
		// Colliding with anything other than the island drops the current target, so the next
		// Movement call picks a new one.
		if(col.transform.tag != "island")
			target = Vector3.zero;
	}

	public void Kill()
	{
		// The flag keeps a repeated Kill from counting the same sheep twice.
		if(!isDead)
			World.Instance.NrOfSheep --;
		isDead = true;
		Destroy(gameObject);
	}

	public void TriggerCaught(bool isCaught)
	{
		target = Vector3.zero;
		// A kinematic body is not moved by physics forces, so the sheep rides along as the
		// farmhand's child.
		canMove = !isCaught;
		GetComponent<Rigidbody>().isKinematic = isCaught;
	}

	public void ToggleShave()
	{
		// Only a sheep with wool can be shorn; a shorn sheep ignores further requests until
		// Growing sets hasWool again.
		if(hasWool)
			StartCoroutine(Shaving());
	}

	private IEnumerator Shaving()
	{
		// Payment waits for the clipping sound to finish, using the clip's length as the delay.
		float waitLength = clippingAudio.clip.length;
		clippingAudio.Play();
		yield return new WaitForSeconds(waitLength);
		World.Instance.Money += World.Instance.priceOfWool;
		Instantiate(moneyParticle, transform.position, Quaternion.identity);
		eatingCounter = 0;
		hasWool = false;
		sheepNaked.SetActive(true);
		sheepWool.SetActive(false);
		StartCoroutine(Growing());
	}

	private IEnumerator Growing()
	{
		yield return new WaitForSeconds(10);
		sheepWool.SetActive(true);
		sheepNaked.SetActive(false);
		hasWool = true;
	}
}
