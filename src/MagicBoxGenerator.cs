/*
 * Picks a magic-box bonus at random, weighting each configured entry by its chance, so entries
 * with larger chances win proportionally more often.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MagicBoxGenerator : MonoBehaviour 
{
    public enum MagicBoxBonus
    {
        Null = 0,
        Coin = 1,
        Milk = 2,
        Start = 3,
        SuperStart = 4,
        DoubleCoins = 5,
        GoldenRain = 6
    }

    [System.Serializable]
    public class BonusChance
    {
        public MagicBoxBonus type;
        public int count;
        public float chance;
        public string text;
    }

    public List<BonusChance> bonuses = new List<BonusChance>();

    /// <summary>
    /// Sums all chances, draws a value between 0 and that sum and walks the running totals: with
    /// chances 1 and 3, a draw of 2.5 passes 1 and falls under 4, so the second entry is returned.
    /// </summary>
    public BonusChance GetRandomBonus()
    {
        float sum = 0f;

        foreach(var el in bonuses)
            sum += el.chance;

        float val = Random.Range (0f, sum);
        sum = 0f;

        foreach(var el in bonuses)
        {
            sum += el.chance;

            // search for random chance in segment
            if (val < sum)
                return el;
        }

        // return empty bonus if all failed
        return new BonusChance ();
    }
}
