using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Rules of the first commit's money, upgrades, boosters, missions and bonus picks, each component
// placed on a GameObject as a scene would.
public class FoundationTests
{
    static T Put<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static List<Mission> Missions(int count)
    {
        return Enumerable.Range(0, count).Select(i => new Mission { missionIndex = i, chunkLength = 4, numberOfChunks = 3 }).ToList();
    }

    static MoneyManager Money(int coins, int milk)
    {
        MoneyManager money = null;
        EngineHost.Build(() =>
        {
            Put<FacebookCatManager>("FacebookCatManager");
            money = Put<MoneyManager>("Resources");
            money.starterCoins = coins;
            money.starterMilk = milk;
            money.coinLabel = Put<UILabel>("CoinLabel");
            money.milkLabel = Put<UILabel>("MilkLabel");
        });
        EngineHost.Step();
        return money;
    }

    [Fact]
    public void UpgradeLevelsStayWithinTenAndPricesDoublePerLevel()
    {
        EngineHost.Reset();
        Assert.Equal(0, Upgrades.GetBonusLevel(Upgrades.Bonuses.MAGNET));
        Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, 10);
        Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, 11);
        Upgrades.SetBonusLevel(Upgrades.Bonuses.MAGNET, -1);
        Assert.Equal(10, Upgrades.GetBonusLevel(Upgrades.Bonuses.MAGNET));
        Assert.Equal(0, Upgrades.GetBonusLevel(Upgrades.Bonuses.JUMP));
        Assert.Equal(new[] { 500, 1000, 4000, 256000, 0, 0 },
            new[] { 0, 1, 3, 9, 10, -1 }.Select(l => Upgrades.GetBonusPrice(Upgrades.Bonuses.SPRINT, l)));
    }

    [Fact]
    public void FirstRunGetsStarterMoneyAndLaterRunsTheSavedMoney()
    {
        EngineHost.Reset();
        MoneyManager money = Money(100, 10);
        Assert.Same(money, MoneyManager.instance);
        Assert.Equal(new[] { 100, 10 }, new[] { money.coin, money.milk });
        Assert.Equal(new[] { 100, 10 }, new[] { MoneyManager.GetSavedCoin(), MoneyManager.GetSavedMilk() });
        Assert.Equal("100", money.coinLabel.text);

        // either key saved alone means the player has played before
        EngineHost.Reset();
        PlayerPrefsSecured.SetInt(MoneyManager.coinKey, 7);
        money = Money(100, 10);
        Assert.Equal(new[] { 7, 0 }, new[] { money.coin, money.milk });
    }

    [Fact]
    public void SpendingAndAddingMoneyRefuseNegativeAndMissingAmounts()
    {
        EngineHost.Reset();
        MoneyManager money = Money(100, 10);
        Assert.True(money.SpendMoney(false, 0));
        Assert.False(money.SpendMoney(false, -5));
        Assert.False(money.SpendMoney(false, 101));
        Assert.False(money.SpendMoney(true, 11));
        Assert.Equal(new[] { 100, 10 }, new[] { money.coin, money.milk });

        Assert.True(money.SpendMoney(false, 100));
        Assert.True(money.SpendMoney(true, 4));
        money.AddMoney(false, 30);
        money.AddMoney(true, -3);
        Assert.Equal(new[] { 30, 6 }, new[] { MoneyManager.GetSavedCoin(), MoneyManager.GetSavedMilk() });
        Assert.Equal(new[] { "30", "6" }, new[] { money.coinLabel.text, money.milkLabel.text });
    }

    [Fact]
    public void BoostersAreBoughtToggledAppliedAndUsedUp()
    {
        EngineHost.Reset();
        Boosters.OffAllBoosters();
        var toggles = new Dictionary<Boosters.Booster, Boosters>();
        EngineHost.Build(() =>
        {
            Put<GameAttribute>("GameAttribute");
            Put<GameController>("GameController");
            int[] prices = { 300, 3, 500, 5 };
            foreach (Boosters.Booster kind in Boosters.boostersValues)
            {
                UIToggle toggle = Put<UIToggle>("Booster_" + kind);
                Boosters b = toggle.gameObject.AddComponent<Boosters>();
                new GameObject("Count").AddComponent<UILabel>().transform.parent = toggle.transform;
                b.booster = kind;
                b.price = prices[(int)kind];
                b.milk = (int)kind % 2 == 1;
                b.buy = Put<UISprite>("Buy");
                b.resource = Put<UISprite>("Resource");
                EventDelegate.Add(toggle.onChange, b.BuyBoost);
                toggles[kind] = b;
            }
        });
        Money(1000, 10);
        System.Func<Boosters.Booster, string> count = k => toggles[k].GetComponentInChildren<UILabel>().text;
        Assert.Equal("300", count(Boosters.Booster.START));
        Assert.Equal("icn_resource_milk", toggles[Boosters.Booster.SUPER_START].resource.spriteName);

        // none owned: a tap buys one and sets it for the run; owned: a tap only toggles it
        EngineHost.Click("Booster_START");
        Assert.Equal(new[] { 700, 1 }, new[] { MoneyManager.instance.coin, Boosters.BoosterCount(Boosters.Booster.START) });
        Assert.True(Boosters.IsActiveBooster(Boosters.Booster.START));
        Assert.Equal("0", count(Boosters.Booster.START));
        Assert.False(toggles[Boosters.Booster.START].buy.enabled);
        EngineHost.Click("Booster_START");
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.START));
        Assert.Equal("1", count(Boosters.Booster.START));
        Assert.Equal(700, MoneyManager.instance.coin);

        // START and SUPER_START exclude each other; the two coin boosters may run together
        EngineHost.Click("Booster_START");
        Boosters.AddBoosters(Boosters.Booster.SUPER_START, 2);
        EngineHost.Click("Booster_SUPER_START");
        Assert.False(Boosters.IsActiveBooster(Boosters.Booster.START));
        EngineHost.Click("Booster_DOUBLE_COINS");
        EngineHost.Click("Booster_GOLDEN_RAIN");
        Assert.Equal(new[] { 200, 5 }, new[] { MoneyManager.instance.coin, MoneyManager.instance.milk });

        Boosters.ApplyBoosters();
        GameAttribute ga = GameAttribute.gameAttribute;
        Assert.Equal(10f, ga.globalMultiplyValue);
        Assert.True(ga.superStartBooster);
        Assert.False(ga.startBooster);
        Assert.Equal(new[] { 1, 1, 0, 0 }, Boosters.boostersValues.Select(Boosters.BoosterCount));

        // the run's end turns them off; a used-up booster offers itself for sale again
        Boosters.OffAllBoosters();
        foreach (Boosters b in toggles.Values)
        {
            b.gameObject.SetActive(false);
            b.gameObject.SetActive(true);
        }
        Assert.Equal(new[] { "1", "1", "500", "5" }, Boosters.boostersValues.Select(count));
        Assert.True(toggles[Boosters.Booster.DOUBLE_COINS].buy.enabled);
    }

    [Fact]
    public void MissionDataIsKeptSignedAndATamperedValueReadsAsTheDefault()
    {
        EngineHost.Reset();
        Mission m = Missions(5)[4];
        Assert.Equal(new object[] { false, Difficulty.NotCompleted, Difficulty.EASY, false, 0 },
            new object[] { m.IsMissionCompleted, m.TopDifficulty, m.RecentDifficulty, m.IsAccessPurchased, m.TopScore });
        m.IsMissionCompleted = true;
        m.TopDifficulty = Difficulty.HARD;
        m.RecentDifficulty = Difficulty.MEDIUM;
        m.IsAccessPurchased = true;
        m.TopScore = 1234;
        Assert.Equal(new object[] { true, Difficulty.HARD, Difficulty.MEDIUM, true, 1234 },
            new object[] { m.IsMissionCompleted, m.TopDifficulty, m.RecentDifficulty, m.IsAccessPurchased, m.TopScore });
        Assert.Equal(1234, PlayerPrefs.GetInt("Mission_4_TopScore"));

        PlayerPrefs.SetInt("Mission_4_TopScore", 99999);
        PlayerPrefs.SetString("Mission_4_TopDifficulty", "EASY");
        Assert.Equal(0, m.TopScore);
        Assert.Equal(Difficulty.NotCompleted, m.TopDifficulty);
        Assert.Equal(Difficulty.MEDIUM, m.RecentDifficulty);
    }

    [Fact]
    public void DataSavedWithoutChecksumsIsAcceptedOnceTheFirstMarkIsMade()
    {
        EngineHost.Reset();
        Mission m = Missions(1)[0];
        PlayerPrefs.SetString("Mission_0_Complete", "True");
        PlayerPrefs.SetInt(MoneyManager.coinKey, 50);
        PlayerPrefsSecured.SetInt(MoneyManager.milkKey, 3);
        PlayerPrefs.SetInt(MoneyManager.milkKey, 300);
        Assert.False(m.IsMissionCompleted);

        PlayerPrefsSecured.MarkExistingDataAsCorrect();
        Assert.True(m.IsMissionCompleted);
        Assert.Equal(50, MoneyManager.GetSavedCoin());
        Assert.Equal(0, MoneyManager.GetSavedMilk());
    }

    [Fact]
    public void MissionManagerFindsTheFirstIncompleteMissionAndTheNextOne()
    {
        EngineHost.Reset();
        List<Mission> missions = Missions(4);
        missions[0].IsMissionCompleted = missions[1].IsMissionCompleted = missions[3].IsMissionCompleted = true;
        EngineHost.Build(() => Put<MissionManager>("MissionManager").missions = missions);
        MissionManager mm = MissionManager.Instance;
        Assert.Same(missions[2], mm.FirstIncompleted);
        Assert.Equal(2, mm.PlayerLevel);
        Assert.Same(missions[2], mm.Current);
        Assert.Same(missions[3], mm.Next);
        mm.Current = missions[3];
        Assert.Same(missions[3], mm.Next);

        // all done: the last one stays current; none at all: no current mission
        missions[2].IsMissionCompleted = true;
        mm.Current = null;
        Assert.Null(mm.FirstIncompleted);
        Assert.Equal(4, mm.PlayerLevel);
        Assert.Same(missions[3], mm.Current);
        mm.missions.Clear();
        mm.Current = null;
        Assert.Throws<System.Exception>(() => mm.Current);
    }

    [Fact]
    public void MagicBoxPicksByWeight()
    {
        EngineHost.Reset();
        MagicBoxGenerator gen = null;
        EngineHost.Build(() => gen = Put<MagicBoxGenerator>("MysteryBox"));
        Assert.Equal(MagicBoxGenerator.MagicBoxBonus.Null, gen.GetRandomBonus().type);
        gen.bonuses.Add(new MagicBoxGenerator.BonusChance { type = MagicBoxGenerator.MagicBoxBonus.Coin, chance = 1, count = 100 });
        gen.bonuses.Add(new MagicBoxGenerator.BonusChance { type = MagicBoxGenerator.MagicBoxBonus.Start, chance = 0 });
        gen.bonuses.Add(new MagicBoxGenerator.BonusChance { type = MagicBoxGenerator.MagicBoxBonus.Milk, chance = 3, count = 2 });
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
        const Item.TypeItem jump = Item.TypeItem.ItemJump, magnet = Item.TypeItem.ItemMagnet, sprint = Item.TypeItem.ItemSprint;

        // the first two missions on EASY have bonuses in their tutorial only
        Assert.False(gen.CanGenerateBonus(jump));
        FloorGenerator.Instance.isTutorial = true;
        Assert.True(gen.CanGenerateBonus(Item.TypeItem.MagicBox));
        FloorGenerator.Instance.isTutorial = false;
        MissionManager.Instance.Current = MissionManager.Instance.missions[2];
        Assert.False(gen.CanGenerateBonus(Item.TypeItem.Coin));

        // one magic box a level, while playing and not in a blocked stretch
        Assert.True(gen.CanGenerateBonus(Item.TypeItem.MagicBox));
        Controller.instace.blockInput = true;
        Assert.False(gen.CanGenerateBonus(Item.TypeItem.MagicBox));
        Controller.instace.blockInput = false;
        GameController.instace.isMagicBoxGenerated = true;
        Assert.False(gen.CanGenerateBonus(Item.TypeItem.MagicBox));

        // with nothing running: not the last bonus again; with two remembered: one of those two
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        gen.AddLastGeneratedBonus(jump, a);
        Assert.Equal(new[] { false, true }, new[] { gen.CanGenerateBonus(jump), gen.CanGenerateBonus(magnet) });
        gen.AddLastGeneratedBonus(magnet, b);
        Assert.Equal(new[] { true, true, false }, new[] { jump, magnet, sprint }.Select(gen.CanGenerateBonus));
        gen.RemoveBonus(a);
        Assert.Equal(new[] { true, false }, new[] { gen.CanGenerateBonus(jump), gen.CanGenerateBonus(magnet) });

        // with two running only those may come
        Controller.instace.activeBonusTime[sprint] = 3f;
        Controller.instace.activeBonusTime[Item.TypeItem.ItemInvertor] = 3f;
        Assert.Equal(new[] { true, false }, new[] { gen.CanGenerateBonus(sprint), gen.CanGenerateBonus(jump) });
    }

    [Fact]
    public void TheMagicBoxShareGrowsWithProgressAndEndsBeforeTheFinish()
    {
        EngineHost.Reset();
        BonusGenerator gen = BonusScene(new[] { Item.TypeItem.ItemJump, Item.TypeItem.MagicBox, Item.TypeItem.ItemMagnet });
        System.Func<float, int> boxes = progress =>
        {
            Controller.instace.progressInPercent = progress;
            return Enumerable.Range(0, 4000).Count(i => gen.GetRandomBonus() == Item.TypeItem.MagicBox);
        };
        Assert.Equal(0, boxes(0.2f));
        Assert.InRange(boxes(0.6f), 300, 500);
        Assert.Equal(0, boxes(0.95f));
        Assert.Equal(0f, gen.bonuses[1].chance);
        GameController.instace.isMagicBoxGenerated = true;
        Assert.Equal(0, boxes(0.6f));
        gen.bonuses.ForEach(x => x.chance = 0);
        Assert.Equal(Item.TypeItem.Null, gen.GetRandomBonus());
    }
}
