/*
 * Stores and reads the coin count under the "Coin" key, and LoadCoin gives 0 when nothing has been
 * saved.
 */
using UnityEngine;

public class GameData : MonoBehaviour {

    public static void SaveCoin(int coin)
    {
        PlayerPrefsSecured.SetInt("Coin", coin);
    }

    public static int LoadCoin()
    {
        return PlayerPrefsSecured.GetInt("Coin", 0);
    }

}
