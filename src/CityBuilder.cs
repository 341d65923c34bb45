using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On each level: lays rows of city blocks on both sides of the road, each row one block further on, in
/// the orders cityBlock1Num (left) and cityBlock2Num (right), and takes away rows left far behind.
/// </summary>
public class CityBuilder : MonoBehaviour {

	public GameObject[] cityBlocks;		// block prefabs
	public int[] cityBlock1Num;			// order of blocks on the left side
	public int[] cityBlock2Num;			// order of blocks on the right side
	public float sideOffset = 12f;		// distance of the blocks from the road centre
	public int firstRows = 3;			// rows laid at the start
	
	private float blockLength = 94f;
	private float nextZ;
	private int row;
	private List<GameObject> blocks = new List<GameObject>();
	
	void Start () {
		for (int i = 0; i < firstRows; i++) {
			Build();
		}
	}
	
	public void Build () {
		blocks.Add(Instantiate(cityBlocks[cityBlock1Num[row % cityBlock1Num.Length]], new Vector3(-sideOffset, 0, nextZ), Quaternion.identity));
		blocks.Add(Instantiate(cityBlocks[cityBlock2Num[row % cityBlock2Num.Length]], new Vector3(sideOffset, 0, nextZ), Quaternion.identity));
		row++;
		nextZ += blockLength;
		
		// Rows more than five blocks behind the newest are taken away.
		while (blocks[0].transform.position.z < nextZ - 6 * blockLength) {
			Destroy(blocks[0]);
			blocks.RemoveAt(0);
		}
	}
}
