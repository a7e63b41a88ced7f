/*
 * Finds the tagged player lazily and raises isCollision once the player's z position reaches or
 * passes this object's z.
 */
using UnityEngine;

public class ColliderSpawnCheck : MonoBehaviour {

	public bool isCollision = false;
	public GameObject headParent;
	public string nameColliderHit;
	public bool checkByName;
	public bool checkByTag;
	public float nextPos;
	private GameObject player;

    public void Update()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
        else
        {
            if (player.transform.position.z >= transform.position.z)
            {
                // Nothing here resets the flag, so it stays true after the player has passed.
                isCollision = true;
            }
        }
       
    }
}
