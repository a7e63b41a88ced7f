/*
 * Keeps each bonus's upgrade level in secured prefs under "Bonus_" plus the enum name, and prices
 * upgrades by doubling.
 */
using System;
using UnityEngine;

public class Upgrades
{
    public enum Bonuses
    {
        JUMP,
        MAGNET,
        SPRINT,
        INVERTOR,
        MULTIPLY
    }

    public const int bonusesLevels = 10;

    private static String GetBonusKey(Bonuses bonus)
    {
        return "Bonus_" + bonus;
    }

    public static int GetBonusLevel(Bonuses bonus)
    {
        return PlayerPrefsSecured.GetInt(GetBonusKey(bonus), 0);
    }

    public static void SetBonusLevel(Bonuses bonus, int level)
    {
        // Levels 0 through 10 are stored; anything else logs an error and is not saved.
        if ((0 <= level) && (level <= bonusesLevels))
        {
            PlayerPrefsSecured.SetInt(GetBonusKey(bonus), level);
        }
        else
            Debug.LogError("Incorrect bonus level value is given");
    }

    public static int GetBonusPrice(Bonuses bonus, int newLevel)
    {
        if ((0 <= newLevel) && (newLevel < bonusesLevels))
        {
            // Starting from 500, the price doubles per level: level 0 costs 500, level 3 costs
            // 4000, and level 9 costs 256000. Level 10 or above logs an error and returns 0.
            return (int)(500 * System.Math.Pow(2, newLevel));
        }
        else
            Debug.LogError("Incorrect new level value is given");
        return 0;
    }
}
