/*
 * Keeps two particle effects in step with the player's coin boosts, checking on Start and every
 * frame. The x2 effect plays while the double coins booster or the multiply bonus is active. The
 * x5 effect plays while golden rain is active. Both stop when there is no Controller or when the
 * object is despawned.
 */
using UnityEngine;

public class CoinEffect : MonoBehaviour {

    public ParticleSystem effectX2;
    public ParticleSystem effectX5;
	
	// Use this for initialization
	void Start () {
        CheckEffect();
	}
	
	// Update is called once per frame
	void Update () {
        CheckEffect();
	}

    void CheckEffect() {
        if (Controller.instace == null)
        {
            effectX2.Stop();
            effectX5.Stop();
            return;
        }
        if (Boosters.IsActiveBooster(Boosters.Booster.DOUBLE_COINS) || Controller.instace.activeBonusTime.ContainsKey(Item.TypeItem.ItemMultiply))
        {
            // The isPlaying check starts the effect once instead of calling Play on every frame.
            if (!effectX2.isPlaying)
            {
                effectX2.Play();
            }
        }
        else
        {
            effectX2.Stop();
        }
        if (Boosters.IsActiveBooster(Boosters.Booster.GOLDEN_RAIN))
        {
            if (!effectX5.isPlaying)
            {
                effectX5.Play();
            }
        }
        else
        {
            effectX5.Stop();
        }
    }

    void OnDespawned()
    {
        effectX2.Stop();
        effectX5.Stop();
    }
}
