/*
 * Plays the coin clip on this object's legacy Animation component, and Reset stops whatever is
 * playing.
 */
using UnityEngine;

public class ItemRotate : MonoBehaviour 
{
    public void PlayCoin()
    {
        animation.Play("CoinAnimation");
    }

    public void Reset()
    {
        animation.Stop();
    }
}
