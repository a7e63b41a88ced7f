using System.Collections;
using UnityEngine;

// On every level item (tag "Item"). A pattern cell's Type is an int of TypeItem that FloorGenerator
// parses from the name in the patterns file; the order counts, as bonuses (ItemJump to MagicBox) and
// obstacles (Moving_Obstacle to ThickObstacle) are taken as ranges. Obstacles are jumped over
// (Obstacle, low), rolled under (High_Obstacle, its collider starts above a rolling player), or passed
// on another lane (Wall_Obstacle); ThinObstacle and ThickObstacle are one prefab with ThinThickObstacle
// (thin: jump over, thick: another lane); RandomBonus is a slot that FloorGenerator fills through
// BonusGenerator.
public class Item : MonoBehaviour
{
    public enum TypeItem
    {
        Null = 0,
        Coin = 1,
        ItemJump = 2,
        ItemSprint = 3,
        ItemMagnet = 4,
        ItemMultiply = 5,
        ItemInvertor = 6,
        MagicBox = 7,
        Moving_Obstacle = 8,
        Obstacle = 9,
        High_Obstacle = 10,
        Wall_Obstacle = 11,
        ThinObstacle = 12,
        ThickObstacle = 13,
        RandomBonus = 14
    }

    public TypeItem typeItem;
    public ItemRotate itemRotate;
    public GameObject RandomMoveObject;
    [HideInInspector]
    public AudioSource itemAudio;
    public float speedMove = 5f;
    public string sfxName;
    // spawned where the item is collected or smashed (a prefab with DestroyEffect)
    public Transform effect;
    public float absorbRate = 10f;

    bool collected;

    public bool IsObstacle
    {
        get { return typeItem >= TypeItem.Moving_Obstacle && typeItem <= TypeItem.ThickObstacle; }
    }

    void Awake()
    {
        if (itemRotate == null)
            itemRotate = GetComponentInChildren<ItemRotate>();
    }

    void OnSpawned()
    {
        collected = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            Collect();
    }

    public void Collect()
    {
        Controller c = Controller.instace;
        if (collected || c == null)
            return;
        if (IsObstacle)
        {
            c.HitObstacle(this);
            return;
        }
        collected = true;
        switch (typeItem)
        {
            case TypeItem.Coin:
                GameAttribute.gameAttribute.coin += c.CoinValue;
                break;
            case TypeItem.MagicBox:
                GameController.instace.magicBoxCollected = true;
                break;
            case TypeItem.ItemJump:
            case TypeItem.ItemSprint:
            case TypeItem.ItemMagnet:
            case TypeItem.ItemMultiply:
            case TypeItem.ItemInvertor:
                c.StartBonus(typeItem);
                break;
        }
        Remove();
    }

    // an obstacle run into while sprinting
    public void Smash()
    {
        collected = true;
        Remove();
    }

    public void Remove()
    {
        if (effect != null)
            PoolManagerHelper.Spawn(effect, transform.position, false);
        if (GameController.instace != null && GameController.instace.bonusGenerator != null)
            GameController.instace.bonusGenerator.RemoveBonus(transform);
        PoolManagerHelper.DespawnItem(transform);
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    public IEnumerator UseAbsorb(GameObject target, float speed)
    {
        while (!collected && target != null && gameObject.activeInHierarchy)
        {
            Vector3 to = target.transform.position;
            transform.position = Vector3.Lerp(transform.position, to, Mathf.Min(1f, speed * absorbRate * Time.deltaTime));
            if (Vector3.Distance(transform.position, to) < 0.75f)
                Collect();
            yield return null;
        }
    }
}
