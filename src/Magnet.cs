/*
 * Attracts items that enter this object's trigger: coins are always pulled in, and bonus pickups
 * are pulled in only when they are near the character. Each item moves itself toward the magnet
 * through its own absorb coroutine.
 */
using UnityEngine;


public class Magnet : MonoBehaviour 
{
    public static Magnet instance;
    [Range(1f, 2f)]
    public float absorbSpeed;

    public float bonusMagnetLength;

    private void Start()
    {
        instance = this;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Item")
        {
            Item item = col.GetComponent<Item>();

            // Because && binds tighter than ||, a coin always qualifies, while the listed bonus
            // types must also lie within bonusMagnetLength of the character's current position.
            if(item.gameObject.activeInHierarchy)
                if(item.typeItem == Item.TypeItem.Coin
                    || Vector3.Distance(Controller.instace.currentPosCharacter, col.transform.position) < bonusMagnetLength
                        && (item.typeItem == Item.TypeItem.ItemInvertor
                        || item.typeItem == Item.TypeItem.ItemMagnet
                        || item.typeItem == Item.TypeItem.ItemMultiply
                        || item.typeItem == Item.TypeItem.ItemJump
                        || item.typeItem == Item.TypeItem.ItemSprint
                        || item.typeItem == Item.TypeItem.MagicBox))
            {
                item.StartCoroutine(item.UseAbsorb(gameObject, absorbSpeed));
            }
        }
    }
}
