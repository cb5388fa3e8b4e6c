/*
 * Holds the shared economy: prices, money and animal counts, whose setters redraw the UI. It also
 * maps positions to the grass tiles it collects in Awake.
 */
using UnityEngine;

public class World : MonoBehaviour
{
	public static World Instance;
	public bool isPauzed;
	public int priceOfSheep = 50, priceOfMan = 100, priceOfHay = 10, priceOfWool = 20;
	private int money = 100, nrOfSheep, nrOfFarmhands;
	private GrassTile[] tiles;
	private UIFunctions uiFunctions;

	public int Money
	{
		get { return money; }
		set { money = value; uiFunctions.UpdateUI(); }
	}

	public int NrOfSheep
	{
		get { return nrOfSheep; }
		set { nrOfSheep = value; uiFunctions.UpdateUI(); }
	}

	public int NrOfFarmhands
	{
		get { return nrOfFarmhands; }
		set { nrOfFarmhands = value; uiFunctions.UpdateUI(); }
	}

	private void Awake()
	{
		Instance = this;
		tiles = FindObjectsOfType<GrassTile>();
		uiFunctions = FindObjectOfType<UIFunctions>();
		nrOfSheep = FindObjectsOfType<SheepMovement>().Length;
		nrOfFarmhands = FindObjectsOfType<ManMovement>().Length;
	}

	public GrassTile GetTileAt(Vector3 pos)
	{
		// Rounds x and z and compares exactly, so (2.4, 0, -3.6) matches the tile at (2, 0, -4);
		// no match returns null.
		foreach(GrassTile tile in tiles)
			if(tile.transform.position.x == Mathf.Round(pos.x) && tile.transform.position.z == Mathf.Round(pos.z))
				return tile;
		return null;
	}
}
