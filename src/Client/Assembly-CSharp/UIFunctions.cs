/*
 * Handles the farm controls. Space cycles through the farmhands, right-clicking a farmer selects
 * it and opens the command popup, and left-clicking gives the selected farmhand the active
 * command: walk, catch a sheep, or patrol. The buy methods spend World.Instance money on new sheep
 * or farmhands, or play an error buzz when the money falls short. ManMovement reads
 * manMovementCache to decide whether to change the grab icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFunctions : MonoBehaviour 
{
	public GameObject sheepPrefab, manPrefab;
	public Transform sheepSpawn, manSpawn;
	public GameObject popupPanel;
	public AudioSource errorBuzzAudio, hmmAudio, sheepAudio;
	public Toggle walkToggle, grabReleaseToggle;
	public Text moneyText;
	public Text sheepText;
	public Text farmhandText;
	public Text sheepPriceText, manPriceText, hayPriceText;
	public Image grabReleaseImage;
	public Sprite grabSprite, letGoSprite;
	public ManMovement manMovementCache;
	private bool popupOpen; // open/close menu
	private enum Command
	{
		Walk,
        CatchSheep,
		Patrol
	}

    private Command activeCommand = Command.Walk;
    private Queue<Vector3> patrolPoints;
	/// <summary>
	/// Awake seeds this list with the farmhand already in the scene, BuyMan appends each one
	/// bought, and Space cycles through the list in order.
	/// </summary>
	private List<ManMovement> manList = new List<ManMovement>();

    private void Awake()
    {
	    ManMovement firstMan = FindObjectOfType<ManMovement>();
	    manList.Add(firstMan);
	    patrolPoints = new Queue<Vector3>();
	    popupPanel.SetActive(popupOpen);
		moneyText.text = World.Instance.Money.ToString();
		sheepText.text = World.Instance.NrOfSheep.ToString();
		farmhandText.text = World.Instance.NrOfFarmhands.ToString();
	    sheepPriceText.text = World.Instance.priceOfSheep.ToString();
	    manPriceText.text = World.Instance.priceOfMan.ToString();
	    hayPriceText.text = World.Instance.priceOfHay.ToString();
    }

	public void UpdateUI()
	{
		sheepText.text = World.Instance.NrOfSheep.ToString();
		moneyText.text = World.Instance.Money.ToString();
		farmhandText.text = World.Instance.NrOfFarmhands.ToString();
	}

	private void Update () 
	{
		// Holding the right button outside any UI element while the popup is open closes the popup
		// and deselects the farmhand.
		if(popupOpen && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButton(1)) // if pressing outside while menu is open
			ChangePopup(false);

		if(Input.GetKeyUp(KeyCode.Space)) // select farmer with the keyboard
		{
			ChangePopup(true);
			if(manMovementCache != null)
			{	
				manMovementCache.UpdateSelected(false);
				// Selects the next farmhand in manList and wraps from the last back to the first,
				// so with three farmhands index 2 goes back to 0.
				manMovementCache = manList[manList.IndexOf(manMovementCache) + 1 == manList.Count ? 0 : manList.IndexOf(manMovementCache) + 1];
			}
			else
				manMovementCache = manList[0];

			manMovementCache.UpdateSelected(true);
			ToggleGrabLetGo(manMovementCache.isHoldingObj);
		}
		
		if(Input.GetMouseButtonUp(0)) // raycast that differs between all movement commands
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			bool hitBool = Physics.Raycast(ray, out hit, Mathf.Infinity); // raycast

			if(hitBool && manMovementCache != null) // if hit and havs farmer cached
			{
				switch(activeCommand)
				{
					case Command.Walk:
						if(hit.transform.tag == "island")
						{
							Vector3 hitPoint = hit.point;
							// Flattening y keeps the walk target on the ground plane that
							// ManMovement moves in.
							hitPoint.y = 0;
							manMovementCache.MoveTo(hitPoint);
						}
						break;
					case Command.CatchSheep:
						if(hit.transform.tag == "sheep")
						{
							// Switches the UI toggles back to walk once a sheep has been chosen.
							grabReleaseToggle.isOn = false;
							walkToggle.isOn = true;
							manMovementCache.GiveAssignment(hit.transform.gameObject);
						}
						break;
					case Command.Patrol:
						if(hit.transform.tag == "island")
						{
							// The first island click is stored, and the second completes a pair
							// that becomes the patrol route before the queue is emptied.
							if(patrolPoints.Count < 2)
								patrolPoints.Enqueue(hit.point);
							if(patrolPoints.Count >= 2)
							{
								Vector3 firstPointOfPatrol = patrolPoints.Dequeue();
								Vector3 secondPointOfPatrol = patrolPoints.Dequeue();
								manMovementCache.GivePatrolRoute(firstPointOfPatrol, secondPointOfPatrol);
								patrolPoints.Clear();
							}
						}
						break;
				}
			}
		}

		if(Input.GetMouseButtonUp(1))
		{
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			bool hitBool = Physics.Raycast(ray, out hit, Mathf.Infinity); // raycast

			if(hitBool)
			{
				switch(hit.transform.tag)
				{
					case "farmer":
						ChangePopup(true);
						manMovementCache = hit.transform.GetComponent<ManMovement>();
						manMovementCache.UpdateSelected(true);
						ToggleGrabLetGo(manMovementCache.isHoldingObj);
						break;
				}
			}
		}
	}

	public void ToggleGrabLetGo(bool isGrabbingBool)
	{
		if(isGrabbingBool)
    		grabReleaseImage.sprite = letGoSprite;
    	else
    		grabReleaseImage.sprite = grabSprite;
	}

    private void ChangePopup(bool change)
    {
		popupOpen = change;
		popupPanel.SetActive(change);
		// Closing the popup deselects the cached farmhand but keeps the cache, so Space continues
		// from that farmhand.
		if(manMovementCache != null && !change)
			manMovementCache.UpdateSelected(false);
    }

    // Movement styles
	public void SetMoveMode(int mode)
	{
		// Mode 1 is CatchSheep; if the farmhand is holding something, choosing it drops the held
		// object instead and leaves the command unchanged.
		if(mode == 1 && manMovementCache.isHoldingObj)
		{
			TriggerLetGo();
			return;
		}
			// The int is cast straight to Command: 0 is Walk, 1 is CatchSheep and 2 is Patrol.
			activeCommand = (Command)mode;
	}

	private void TriggerLetGo()
	{
		if(manMovementCache)
		{
			manMovementCache.LetGO();
			grabReleaseToggle.isOn = false;
			walkToggle.isOn = true;
			ToggleGrabLetGo(false);
		}	
	}

	// Buy functions
	public void BuySheep()
	{
		// Spending down to exactly zero is allowed, so with 10 money and a price of 10 the
		// purchase goes through.
		if(World.Instance.Money - World.Instance.priceOfSheep >= 0)
		{
			Instantiate(sheepPrefab, sheepSpawn);
			World.Instance.NrOfSheep ++;
			World.Instance.Money -= World.Instance.priceOfSheep;
			sheepAudio.Play();
		}
		else
			errorBuzzAudio.Play();
	}

	public void BuyMan()
	{
		if(World.Instance.Money - World.Instance.priceOfMan >= 0)
		{			
			// The new farmhand is parented under manSpawn and added to manList so that Space can
			// select it.
			GameObject man = Instantiate(manPrefab, manSpawn);
			manList.Add(man.GetComponent<ManMovement>());
			World.Instance.NrOfFarmhands ++;
			World.Instance.Money -= World.Instance.priceOfMan;
			hmmAudio.Play();
		}
		else
			errorBuzzAudio.Play();
	}
}
