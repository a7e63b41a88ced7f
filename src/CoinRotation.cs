/*
 * Plays the coin animation on any "Item"-tagged collider that enters this trigger and has an item
 * rotator.
 */
using UnityEngine;

public class CoinRotation : MonoBehaviour {

    void OnTriggerEnter(Collider col) 
    {
        if (col.tag == "Item" && col.GetComponent<Item>().itemRotate != null)
        {
            col.GetComponent<Item>().itemRotate.PlayCoin();
        }
    }
}
