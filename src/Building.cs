/*
 * Marks whether building is under way, and keeps the most recently started instance in a static
 * field; Reset clears the flag and detaches the object from its parent.
 */
using UnityEngine;

public class Building : MonoBehaviour {
	
	[HideInInspector]
	public bool buildingActive = false;
	[HideInInspector]
	public int buildIndex = 0;

    public static Building instance;

	void Start () 
	{
        instance = this;
	}

    public void Reset()
    {
        buildingActive = false;
        transform.parent = null;
    }
}
