/*
 * Checks the game's basic rules one component at a time: upgrade levels and their doubling prices,
 * saved values read through PlayerPrefsSecured, how the mission manager picks the current and next
 * mission, and the weighted picks of the magic box and of the bonus generator. Each test starts
 * from EngineHost.Reset and builds only the objects it needs inside EngineHost.Build. The
 * generator tests then set fields on the singletons it reads (FloorGenerator.Instance,
 * Controller.instace, GameController.instace, MissionManager.Instance), switching one rule at a
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Rules of the first commit's upgrades, saved data, missions and bonus picks, each component
// placed on a GameObject as a scene would.
public class FoundationTests
{
    /// <summary>
    /// Makes a GameObject of that name and returns the component of type T that it adds to it.
    /// </summary>
    static T Put<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static List<Mission> Missions(int count)
    {
        // The mission index is what keys a mission's saved values: the save test uses
        // Missions(5)[4] with the keys "Mission_4_TopScore" and "Mission_4_TopDifficulty".
        return Enumerable.Range(0, count).Select(i => new Mission { missionIndex = i, chunkLength = 4, numberOfChunks = 3 }).ToList();
    }

    [Fact]
    public void UpgradeLevelsStayWithinTenAndPricesDoublePerLevel()
    {
        EngineHost.Reset();
        // A fresh reset reads level 0 for every bonus.
        Assert.Equal(0, Upgrades.GetBonusLevel(Upgrades.Bonuses.MAGNET));
        Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, 10);
        // Levels outside 0..10 are ignored, so 11 and then -1 leave the level at 10, and MAGNET's
        // level does not touch JUMP's.
        Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, 11);
        Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, -1);
        Assert.Equal(10, Upgrades.GetBonusLevel(Upgrades.Bonuses.MAGNET));
        Assert.Equal(0, Upgrades.GetBonusLevel(Upgrades.Bonuses.JUMP));
        // Each level's price is 500 times 2 to that level: 0 gives 500, 1 gives 1000, 3 gives 4000
        // and 9 gives 500·512 = 256000, while the top level 10 and the invalid -1 both give 0.
        Assert.Equal(new[] { 500, 1000, 4000, 256000, 0, 0 },
            new[] { 0, 1, 3, 9, 10, -1 }.Select(l => Upgrades.GetBonusPrice(Upgrades.Bonuses.SPRINT, l)));
    }

    [Fact]
    public void SavedDataReadsAsTheDefaultWhenTamperedOrUnsignedBeforeTheFirstMark()
    {
        EngineHost.Reset();
        Mission m = Missions(5)[4];
        m.TopScore = 1234;
        m.TopDifficulty = Difficulty.HARD;
        m.RecentDifficulty = Difficulty.MEDIUM;
        // Raw PlayerPrefs writes over the two secured keys make both values read as their
        // defaults, 0 and NotCompleted, rather than 99999 and EASY.
        PlayerPrefs.SetInt("Mission_4_TopScore", 99999);
        PlayerPrefs.SetString("Mission_4_TopDifficulty", "EASY");
        Assert.Equal(0, m.TopScore);
        Assert.Equal(Difficulty.NotCompleted, m.TopDifficulty);
        // RecentDifficulty was never overwritten, so it still reads MEDIUM.
        Assert.Equal(Difficulty.MEDIUM, m.RecentDifficulty);

        // unsigned data does not count before the first mark; a tampered value not even after it
        PlayerPrefs.SetString("Mission_0_Complete", "True");
        // The milk value is first saved through PlayerPrefsSecured as 3, then overwritten raw with
        // 300.
        PlayerPrefsSecured.SetInt(MoneyManager.milkKey, 3);
        PlayerPrefs.SetInt(MoneyManager.milkKey, 300);
        Assert.False(Missions(1)[0].IsMissionCompleted);
        PlayerPrefsSecured.MarkExistingDataAsCorrect();
        // After the mark the milk reads as the default 0, neither the signed 3 nor the raw 300.
        Assert.Equal(0, MoneyManager.GetSavedMilk());
    }

    [Fact]
    public void MissionManagerFindsTheFirstIncompleteMissionAndTheNextOne()
    {
        EngineHost.Reset();
        List<Mission> missions = Missions(4);
        // Missions 0, 1 and 3 are done, so mission 2 is the first gap, even though a later one is
        // complete.
        missions[0].IsMissionCompleted = missions[1].IsMissionCompleted = missions[3].IsMissionCompleted = true;
        EngineHost.Build(() => Put<MissionManager>("MissionManager").missions = missions);
        MissionManager mm = MissionManager.Instance;
        Assert.Same(missions[2], mm.FirstIncompleted);
        // PlayerLevel is the index of the first incomplete mission, here 2.
        Assert.Equal(2, mm.PlayerLevel);
        Assert.Same(missions[2], mm.Current);
        // Next is the mission after Current, whether or not that mission is completed.
        Assert.Same(missions[3], mm.Next);
        mm.Current = missions[3];
        // With Current on the last mission, Next stays on that same mission rather than wrapping
        // or giving null.
        Assert.Same(missions[3], mm.Next);

        // all done: the last one stays current; none at all: no current mission
        missions[2].IsMissionCompleted = true;
        // Setting Current to null makes the next read choose again. With all four done,
        // FirstIncompleted is null, PlayerLevel becomes the count (4) and Current falls back to
        // the last mission.
        mm.Current = null;
        Assert.Null(mm.FirstIncompleted);
        Assert.Equal(4, mm.PlayerLevel);
        Assert.Same(missions[3], mm.Current);
        mm.missions.Clear();
        mm.Current = null;
        // With an empty mission list, reading Current throws a plain System.Exception, the exact
        // type Assert.Throws checks for.
        Assert.Throws<System.Exception>(() => mm.Current);
    }

    [Fact]
    public void MagicBoxPicksByWeight()
    {
        EngineHost.Reset();
        MagicBoxGenerator gen = null;
        EngineHost.Build(() => gen = Put<MagicBoxGenerator>("MysteryBox"));
        // A generator with no bonuses configured returns an entry whose type is Null.
        Assert.Equal(MagicBoxGenerator.MagicBoxBonus.Null, gen.GetRandomBonus().type);
        gen.bonuses.Add(new MagicBoxGenerator.BonusChance { type = MagicBoxGenerator.MagicBoxBonus.Coin, chance = 1, count = 100 });
        gen.bonuses.Add(new MagicBoxGenerator.BonusChance { type = MagicBoxGenerator.MagicBoxBonus.Start, chance = 0 });
        gen.bonuses.Add(new MagicBoxGenerator.BonusChance { type = MagicBoxGenerator.MagicBoxBonus.Milk, chance = 3, count = 2 });
        // The weights are 1 for Coin, 0 for Start and 3 for Milk, 4 in all, so Coin should come
        // about 4000·1/4 = 1000 times; the range 850..1150 allows for chance. The zero-weight
        // Start must never appear.
        var picks = Enumerable.Range(0, 4000).Select(i => gen.GetRandomBonus().type).ToList();
        Assert.DoesNotContain(MagicBoxGenerator.MagicBoxBonus.Start, picks);
        Assert.InRange(picks.Count(t => t == MagicBoxGenerator.MagicBoxBonus.Coin), 850, 1150);
    }

    static BonusGenerator BonusScene(Item.TypeItem[] types)
    {
        BonusGenerator gen = null;
        EngineHost.Build(() =>
        {
            Put<MissionManager>("MissionManager").missions = Missions(3);
            Put<GameAttribute>("GameAttribute").isPlaying = true;
            Put<Controller>("Player").enabled = false;
            Put<FloorGenerator>("FloorGenerator").enabled = false;
            GameController gc = Put<GameController>("GameController");
            gc.enabled = false;
            gen = gc.bonusGenerator = gc.gameObject.AddComponent<BonusGenerator>();
            foreach (Item.TypeItem t in types)
                gen.bonuses.Add(new BonusGenerator.BonusChance { type = t, chance = 1 });
        });
        EngineHost.Step();
        return gen;
    }

    [Fact]
    public void BonusesFollowTheTutorialTheMagicBoxRuleAndTheLastTwoBonuses()
    {
        EngineHost.Reset();
        BonusGenerator gen = BonusScene(new Item.TypeItem[0]);
        // An empty type list, since only CanGenerateBonus is asked here and the random pick is
        // never used.
        const Item.TypeItem jump = Item.TypeItem.ItemJump, magnet = Item.TypeItem.ItemMagnet, sprint = Item.TypeItem.ItemSprint;

        // the first two missions on EASY have bonuses in their tutorial only
        Assert.False(gen.CanGenerateBonus(jump));
        // Outside its tutorial, the default first mission refuses a jump bonus; with isTutorial
        // on, a magic box is allowed.
        FloorGenerator.Instance.isTutorial = true;
        Assert.True(gen.CanGenerateBonus(Item.TypeItem.MagicBox));
        FloorGenerator.Instance.isTutorial = false;
        // Moving to mission 2 lifts the tutorial rule, yet a Coin is still refused by
        // CanGenerateBonus.
        MissionManager.Instance.Current = MissionManager.Instance.missions[2];
        Assert.False(gen.CanGenerateBonus(Item.TypeItem.Coin));

        // one magic box a level, while playing and not in a blocked stretch
        Assert.True(gen.CanGenerateBonus(Item.TypeItem.MagicBox));
        // Blocked input stands for the blocked stretch: no box then, and none once
        // isMagicBoxGenerated records that this level already has one.
        Controller.instace.blockInput = true;
        Assert.False(gen.CanGenerateBonus(Item.TypeItem.MagicBox));
        Controller.instace.blockInput = false;
        GameController.instace.isMagicBoxGenerated = true;
        Assert.False(gen.CanGenerateBonus(Item.TypeItem.MagicBox));

        // with nothing running: not the last bonus again; with two remembered: one of those two
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        // Bonuses are remembered with their transforms. With only the jump remembered, the jump is
        // refused and the magnet is allowed.
        gen.AddLastGeneratedBonus(jump, a);
        Assert.Equal(new[] { false, true }, new[] { gen.CanGenerateBonus(jump), gen.CanGenerateBonus(magnet) });
        gen.AddLastGeneratedBonus(magnet, b);
        // With jump and magnet both remembered, only those two may come and sprint is refused.
        Assert.Equal(new[] { true, true, false }, new[] { jump, magnet, sprint }.Select(gen.CanGenerateBonus));
        // RemoveBonus forgets the jump by its transform, leaving the magnet as the single last
        // bonus, so the jump is allowed again and the magnet is not.
        gen.RemoveBonus(a);
        Assert.Equal(new[] { true, false }, new[] { gen.CanGenerateBonus(jump), gen.CanGenerateBonus(magnet) });

        // with two running only those may come
        Controller.instace.activeBonusTime[sprint] = 3f;
        // Sprint and invertor both have time left in activeBonusTime, so the sprint is allowed and
        // the jump is refused, although the jump is not among the last generated.
        Controller.instace.activeBonusTime[Item.TypeItem.ItemInvertor] = 3f;
        Assert.Equal(new[] { true, false }, new[] { gen.CanGenerateBonus(sprint), gen.CanGenerateBonus(jump) });
    }

    [Fact]
    public void TheMagicBoxShareGrowsWithProgressAndEndsBeforeTheFinish()
    {
        EngineHost.Reset();
        BonusGenerator gen = BonusScene(new[] { Item.TypeItem.ItemJump, Item.TypeItem.MagicBox, Item.TypeItem.ItemMagnet });
        // Sets the player's progress and counts how many of 4000 picks are a magic box.
        System.Func<float, int> boxes = progress =>
        {
            Controller.instace.progressInPercent = progress;
            return Enumerable.Range(0, 4000).Count(i => gen.GetRandomBonus() == Item.TypeItem.MagicBox);
        };
        // At 20% progress no box comes at all. At 60% the box takes 300..500 of the 4000 picks,
        // about 7.5 to 12.5 percent.
        Assert.Equal(0, boxes(0.2f));
        Assert.InRange(boxes(0.6f), 300, 500);
        Assert.Equal(0, boxes(0.95f));
        // GetRandomBonus writes the box's weight into its own entry, so after the 95% draws the
        // entry is left at 0.
        Assert.Equal(0f, gen.bonuses[1].chance);
        GameController.instace.isMagicBoxGenerated = true;
        // Once a box has been generated in this level, none comes even at 60%.
        Assert.Equal(0, boxes(0.6f));
        gen.bonuses.ForEach(x => x.chance = 0);
        // When every weight is 0, the pick is Item.TypeItem.Null.
        Assert.Equal(Item.TypeItem.Null, gen.GetRandomBonus());
    }
}
