/*
 * Chooses random bonus types by weight and decides whether a given type may be spawned. A two-slot
 * history holds the last two generated types with their transforms. CanGenerateBonus checks it
 * against the player's active bonuses to limit how many kinds appear. AddLastGeneratedBonus and
 * RemoveBonus keep that history current as bonuses are spawned and collected. MagicBox has zero
 * weight except inside GetRandomBonus, where run progress raises it for one draw.
 */
using System.Collections.Generic;
using UnityEngine;    

[System.Serializable]
public class BonusGenerator : MonoBehaviour {

    [System.Serializable]
    public class BonusChance
    {
        public Item.TypeItem type;
        public float chance;
    }

    private Item.TypeItem bonusType1;
    private Item.TypeItem bonusType2;
    private Transform bonus1;
    private Transform bonus2;
    private int magicBoxID;

    /// <summary>
    /// Progress thresholds, paired by index with the MagicBox share of the draw in the next array.
    /// </summary>
    private float[] progressValues = new float[] { 0.25f, 0.50f, 0.75f, 0.9f, 1.0f };
    /// <summary>
    /// Up to 25% progress the share is 0, up to 50% it is 5%, up to 75% it is 10%, up to 90% it is
    /// 15%, and after that it is 0.
    /// </summary>
    private float[] resultChances = new float[] { 0.00f, 0.05f, 0.10f, 0.15f, 0.00f };
    
    public List<BonusChance> bonuses = new List<BonusChance>(); 

    void Start()
    {
        for (var i=0; i<bonuses.Count; i++) {
            // The index of the last MagicBox entry is kept, and its weight is zeroed so normal
            // draws skip it.
            if (bonuses[i].type == Item.TypeItem.MagicBox) {
                magicBoxID = i;
                bonuses[i].chance = 0.00f;
            }
        }
    }

    /// <summary>
    /// If both slots are empty, any type passes. If one slot is filled, the type must differ from
    /// that one. If both are filled, the type must be one of the two.
    /// </summary>
    bool CheckLastBonusesMatch(Item.TypeItem bonusType)
    {
        if (bonusType1 == Item.TypeItem.Null && bonusType2 == Item.TypeItem.Null)
                return true;
        if (bonusType1 == Item.TypeItem.Null)
            return bonusType != bonusType2;
        if (bonusType2 == Item.TypeItem.Null)
            return bonusType != bonusType1;
        return (bonusType == bonusType1 || bonusType == bonusType2);
    }

    public bool CanGenerateBonus(Item.TypeItem bonusType) {
        // In the first two easy missions bonuses are blocked outside the tutorial and always
        // allowed inside it, before any per-type rule.
        if (MissionManager.Instance.Current.missionIndex == 0 && MissionManager.Instance.Current.missionDifficulty == Difficulty.EASY && !FloorGenerator.Instance.isTutorial ||
            MissionManager.Instance.Current.missionIndex == 1 && MissionManager.Instance.Current.missionDifficulty == Difficulty.EASY && !FloorGenerator.Instance.isTutorial)
        {
            return false;
        }
        else if (MissionManager.Instance.Current.missionIndex == 0 && MissionManager.Instance.Current.missionDifficulty == Difficulty.EASY && FloorGenerator.Instance.isTutorial ||
            MissionManager.Instance.Current.missionIndex == 1 && MissionManager.Instance.Current.missionDifficulty == Difficulty.EASY && FloorGenerator.Instance.isTutorial)
        {
            return true;
        }
        switch (bonusType)
        {
            case Item.TypeItem.MagicBox:
                return (!GameController.instace.isMagicBoxGenerated && !Controller.instace.blockInput && GameAttribute.gameAttribute.isPlaying);
            case Item.TypeItem.ItemJump:
            case Item.TypeItem.ItemSprint:
            case Item.TypeItem.ItemMagnet:
            case Item.TypeItem.ItemMultiply:
            case Item.TypeItem.ItemInvertor:
                // With two or more active bonuses, only types already active pass. With one
                // active, a type must be active or pass the history check. With none active, it
                // must pass the history check.
                if (((Controller.instace.activeBonusTime.Count >= 2 && !Controller.instace.activeBonusTime.ContainsKey(bonusType)) ||
                    (Controller.instace.activeBonusTime.Count == 1 && !Controller.instace.activeBonusTime.ContainsKey(bonusType) && !CheckLastBonusesMatch(bonusType)) ||
                    (Controller.instace.activeBonusTime.Count == 0 && !CheckLastBonusesMatch(bonusType))))
                        return false;
                return true;
            // Any other type, coins for example, is never allowed.
            default: 
                return false;
        }
    }

    public void AddLastGeneratedBonus(Item.TypeItem bonusType, Transform bonus)
    {
        // A type already in a slot only has its transform replaced.
        if (bonusType == bonusType1) 
        {
            bonus1 = bonus;
        }
        else if (bonusType == bonusType2)
        {
            bonus2 = bonus;
        }
        else 
        {
            // A new type shifts slot 2 into slot 1 and drops the oldest. History (Magnet, Jump)
            // plus Sprint becomes (Jump, Sprint).
            bonusType1 = bonusType2;
            bonus1 = bonus2;
            bonusType2 = bonusType;
            bonus2 = bonus;
        }
    }

    /// <summary>
    /// Both slots are checked, so a transform in either one is cleared along with its type.
    /// </summary>
    public void RemoveBonus(Transform bonus) {
        if (bonus == bonus1) {
            bonus1 = null;
            bonusType1 = Item.TypeItem.Null;
        }
        if (bonus == bonus2) {
            bonus2 = null;
            bonusType2 = Item.TypeItem.Null;
        }
    }

    public Item.TypeItem GetRandomBonus()
    {
        float totalChance = 0.0f;
        foreach (var bonus in bonuses)
        {
            totalChance += bonus.chance;
        }
        if (!GameController.instace.isMagicBoxGenerated && !Controller.instace.blockInput && GameAttribute.gameAttribute.isPlaying)
        {
            var progressValue = 0.0f;
            var progress = Controller.instace.progressInPercent;
            for (var i=0; i<progressValues.Length; i++)
            {
                if (progress <= progressValues[i])
                {
                    progressValue = resultChances[i];
                    break;
                }
            }
            // p / (1 - p) sizes the weight so that MagicBox ends up with share p of the new total.
            // With total 10 and p 0.1 the weight is 1.11, and 1.11 / 11.11 = 0.1.
            var coeff = progressValue / (1-progressValue);
            var requiredChance = totalChance * coeff;
            bonuses[magicBoxID].chance = requiredChance;
            totalChance += requiredChance;
        }

        // This is a cumulative weight walk. Weights 2, 3 and 5 with a roll of 4.2 pick the second
        // entry, because 4.2 < 5.
        var result = Random.Range(0, totalChance);
        var total = totalChance;
        totalChance = 0.0f;
        // If every weight is zero the roll is 0, and 0 < 0 fails, so Null is returned.
        var ret = Item.TypeItem.Null;
        foreach (var bonus in bonuses)
        {
            totalChance += bonus.chance;
            if (result < totalChance)
            {
                ret = bonus.type;
                break;
            }
        }
        // The raised MagicBox weight applies only to this draw.
        bonuses[magicBoxID].chance = 0.0f;
        if (ret == Item.TypeItem.MagicBox)
        {
            Debug.LogWarning("MagicBox, sum: " + totalChance + ", total: " + total);
        }
        return ret;
    }
}
