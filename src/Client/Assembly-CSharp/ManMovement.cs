/*
 * Moves a farmhand toward a target object, a single point, or back and forth between two patrol
 * points, turning and waddling while the game is unpaused. Touching the assigned object picks it
 * up by parenting it to the farmhand, and a picked-up sheep stops moving on its own. Entering the
 * barn while holding a sheep starts the shearing and drops the sheep.
 */
using UnityEngine;

public class ManMovement : MonoBehaviour 
{
	public Transform childObject;
	public GameObject selectionCube;
	public AudioSource[] audioSources;
	private	Vector3 m_from = new Vector3(0, 15, 0);
	private Vector3 m_to = new Vector3(0, -15, 0);
	private float m_frequency = 2;
	private float movementSpeed = 4f;
	private float rotationSpeed = 5f;
	private GameObject goal;
	/// <summary>
	/// Vector3.zero stands for no point goal; Movement and CalculateArrival both test against it.
	/// </summary>
	private Vector3 goalPosition = Vector3.zero;
	private Vector3 secondGoalPosition = Vector3.zero;
	private bool isSelected = false;
	public bool isHoldingObj = false;
	private Transform holdingObj;
    private UIFunctions uiFunctions;

	private void Awake()
	{
        uiFunctions = FindObjectOfType<UIFunctions>();
	}

	private void ResetGoals()
	{
		goal = null;
		goalPosition = Vector3.zero;
		secondGoalPosition = Vector3.zero;
	}

	private void PlayRandomAudioClip()
	{
		audioSources[Random.Range(0, audioSources.Length)].Play();
	}

	public void MoveTo(Vector3 pos)
	{
		ResetGoals();
		goalPosition = pos;
	}

	public void GiveAssignment(GameObject go)
	{
		ResetGoals();
		goal = go;
	}

	public void GivePatrolRoute(Vector3 firstPoint, Vector3 secondPoint)
	{
		ResetGoals();
		goalPosition = firstPoint;
		secondGoalPosition = secondPoint;
	}

	public void LetGO()
	{
		uiFunctions.ToggleGrabLetGo(false);
		// Unparents the held object, and a held sheep gets its physics and its own movement back.
		holdingObj.parent = null;
		SheepMovement sheep = holdingObj.GetComponent<SheepMovement>();
		if(sheep)
			sheep.TriggerCaught(false);
		holdingObj = null;
		isHoldingObj = false;
		ResetGoals();
	}

	public void UpdateSelected(bool b)
	{
		isSelected = b;
		if(isSelected)
			PlayRandomAudioClip();
		selectionCube.SetActive(isSelected);
	}

	private void FixedUpdate()
	{
		if(!World.Instance.isPauzed)
			Movement();
	}

	private void Movement()
	{
		// An object goal and a point goal are never set together, because every order starts with
		// ResetGoals.
		if(goal != null)
		{
			Waddle();
			CalculateRotation(goal.transform.position);
			CalculateMovement(goal.transform.position);
		}
		if(goalPosition != Vector3.zero)
		{
			Waddle();
			CalculateRotation(goalPosition);
			CalculateMovement(goalPosition);
			CalculateArrival();
		}
	}

	private void CalculateArrival()
	{
		// Within 0.1 units of the goal, a patrol swaps its two points so the farmhand heads back,
		// while a plain move clears all goals.
		if(Vector3.Distance(goalPosition, transform.position) < 0.1f)
		{
			if(secondGoalPosition != Vector3.zero)
			{
				Vector3 tmp = goalPosition;
				goalPosition = secondGoalPosition;
				secondGoalPosition = tmp;
			}
			else
				ResetGoals();
		}				
	}

	private void CalculateMovement(Vector3 target)
	{
		float step = movementSpeed * Time.deltaTime;
		Vector3 newMovePos = Vector3.MoveTowards(transform.position, target, step);
		// Flattening y keeps the farmhand on the ground plane, and a held object follows along as
		// its child.
		newMovePos.y = 0;
		transform.position = newMovePos;
	}

	private void CalculateRotation(Vector3 target)
	{
		float step = rotationSpeed * Time.deltaTime;
		Vector3 targetDirection = target - transform.position;
		Vector3 newRotationDirection = Vector3.RotateTowards(transform.forward, targetDirection, step, 0.0f);
		newRotationDirection.y = 0;
		transform.rotation = Quaternion.LookRotation(newRotationDirection);
	}

	private void Waddle()
	{
		Quaternion from = Quaternion.Euler(m_from);
		Quaternion to = Quaternion.Euler(m_to);
		// The sine maps real time into the range 0 to 1, rocking the child model between +15 and
		// -15 degrees of yaw once per second at frequency 2.
		float lerp = 0.5f * (1.0f + Mathf.Sin(Mathf.PI * Time.realtimeSinceStartup * m_frequency));
		childObject.localRotation = Quaternion.Lerp(from,to,lerp);
	}

	private void OnCollisionEnter(Collision col)
	{
		// Only the object given through GiveAssignment is picked up; bumping into anything else is
		// ignored.
		if(col.transform.gameObject == goal)
		{
			if(col.transform.tag == "sheep")
				col.transform.GetComponent<SheepMovement>().TriggerCaught(true);
			
			// The grab button icon changes only if this farmhand is the one currently selected in
			// the UI.
			if(uiFunctions.manMovementCache == this)
				uiFunctions.ToggleGrabLetGo(true);

			holdingObj = col.transform;
			holdingObj.SetParent(transform);
			isHoldingObj = true;
			ResetGoals();
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if(col.transform.tag == "barn" && isHoldingObj && holdingObj.tag == "sheep")
		{
			holdingObj.GetComponent<SheepMovement>().ToggleShave();
			LetGO();
			ResetGoals();
        }
	}
}
