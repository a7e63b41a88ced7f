using UnityEngine;

/// <summary>
/// Manages in-game money, Milk and Coins are the two types 
/// of money that are handled here.
/// </summary>
public class MoneyManager : MonoBehaviour 
{
    /// <summary>
    /// The ui label used for displaying the Coin amount
    /// </summary>
    public UILabel coinLabel;

    /// <summary>
    /// The ui lable used for displaying the Milk amount
    /// </summary>
    public UILabel milkLabel;

	public static MoneyManager instance;

	// storage names for saved coins and savem milk (deprecated: use GetSavedCoin and GetSavedMilk)
	public const string coinKey = "Coin";
	public const string milkKey = "Milk";

    /// <summary>
    /// The number of coins that the player will get when they first
    /// start the game.
    /// </summary>
    public int starterCoins = 100;
	
    /// <summary>
    /// The number of milk units that the player will get when they first
    /// start the game. This may not be used, or more likely it will be 
    /// phased out.
    /// </summary>
    public int starterMilk = 10;
	
    // Current coins and milk of the player (deprecated: used just for local visualization)
    int _coin, _milk;
	
    /// <summary>
    /// The current value for coin that the player has.
    /// Setting this value will save the coin count on the device.
    /// </summary>
    public int coin
    {
        get { return _coin; }
        set 
        {
            // Every assignment refreshes the labels and then writes to storage, including the -=
            // and += in this class.
            _coin = value;
            UpdateLabels();
            SaveCoin(_coin);
        }
    }
	
    /// <summary>
    /// The current value for milk that the player has.
    /// Setting this value will save the milk count on the device.
    /// </summary>
    public int milk
    {
        get { return _milk; }
        set { _milk = value; UpdateLabels();SaveMilk(_milk); }
    }

	/// <summary>
	/// Static, so the saved values are readable without an instance. Both return 0 when unset.
	/// </summary>
	public static int GetSavedCoin()
	{
		return PlayerPrefsSecured.GetInt (coinKey, 0);
	}

	public static int GetSavedMilk()
	{
		return PlayerPrefsSecured.GetInt (milkKey, 0);
	}

    /// <summary>
    /// Saves the value for coins to the device.
    /// </summary>
    private void SaveCoin(int coin)
	{
        PlayerPrefsSecured.SetInt(coinKey, coin);
    }
	
    /// <summary>
    /// Saves the value for milk to the device.
    /// </summary>
    private void SaveMilk(int milk)
	{
        PlayerPrefsSecured.SetInt(milkKey, milk);
    }
	
    /// <summary>
    /// Deducts the amount of money from the player. The dedection is based off
    /// of the bool useMilk and the amount. If we want to use Milk then the amount
    /// of milk will go down by the amount specified. This function does not allow for 
    /// negative numbers. It will return false upon failing the deduction. Usually this
    /// is because the dedection is greater than the current amount the user has.
    /// </summary>
    public bool SpendMoney(bool useMilk, int amount)
	{
        // Zero returns true without saving. A negative amount is logged and returns false. An
        // amount over the balance returns false and changes nothing.
        bool result = false;
        // zero passed
        if(amount == 0)
        {
            return true;
        }
        // negitive values not allowed
        if (amount < 0)
        {
            Debug.LogException(new System.Exception("Could not spend negative amount of money"));
            return false;
        }

        if(useMilk)
        {
            // Explicit milk amount check to handle insufficient funds situation
            if (amount <= milk)
            {
                // The milk setter has already stored the new value before SaveProgress runs.
                result = true;
                milk -= amount;
                FacebookCatManager.instance.SaveProgress();
            }
        }
        else
        {
            // Explicit coin amount check to handle insufficient funds situation
			if (amount <= coin)
            {
                result = true;
                coin -= amount;

                FacebookCatManager.instance.SaveProgress();
            }
        }

        return result;
    }
	
    /// <summary>
    /// Adds the specified amount of money to the player's Milk or Coin total
    /// </summary>
    /// <param name="useMilk">If set to <c>true</c> then the Milk total will be incramented.</param>
    /// <param name="amount">The amount of money to increment the player's total by.</param>
    public void AddMoney(bool useMilk, int amount, bool saveProgress = true)
	{
        // negative values not allowed here
        if (amount < 0)
            Debug.LogException(new System.Exception("Could not add negative amount of money"));
        else
        {
            // A negative amount is only logged, with no change. Passing saveProgress false skips
            // the progress save, as LevelEnd does on a failed level.
            if (useMilk)
                milk += amount;
            else
                coin += amount;

            // this should be done after any money transaction where server sends integrity value
            if(saveProgress)
                FacebookCatManager.instance.SaveProgress();
        }
    }
	
    /// <summary>
    /// Updates all of the UILabel references that have been defined. This 
    /// updates just the coins and milk labels.
    /// </summary>
    public void UpdateLabels () 
	{
        if (coinLabel != null)
        {
            // The labels show the cached fields, which stay 0 until Start loads them unless
            // starter resources were given.
            coinLabel.text = _coin.ToString();
        }
        if (milkLabel != null)
        {
            milkLabel.text = _milk.ToString();
        }
	}
 
    /// <summary>
    /// Awake Method init the game with an initial amount of coin and milk.
    /// </summary>
    void Awake () 
	{
        // Giving starter resources writes both keys through the setters, so the next launch is not
        // a first run.
        if (CheckFirstRun())
        {
            GiveStarterResources();
        }
    }
	
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () 
	{
		// load coin and milk amounts
		coin = GetSavedCoin();
		// Start overwrites the cached fields with the saved ones. MoneyManager.instance stays
		// unset until this runs.
		milk = GetSavedMilk();

        // save instance of manager
        instance = this;
    }
	
    /// <summary>
    /// Checks to see if this is the first time plaing the game. It will check
    /// if there is a existing milk or coin key that exists in the device's 
    /// PlayerPreferences.
    /// </summary>
    private bool CheckFirstRun()
	{
        // Either key existing alone counts as not a first run.
        return (!PlayerPrefsSecured.HasKey(milkKey) && !PlayerPrefsSecured.HasKey(coinKey));
    }
	
    /// <summary>
    /// Gives the starter resources.
    /// </summary>
    private void GiveStarterResources()
	{
        coin = starterCoins;
        milk = starterMilk;
    }

    /// <summary>
    /// Refreshes with whatever values are currently cached.
    /// </summary>
    void OnEnable()
    {
        // can be from another scene
        UpdateLabels();
    }
	
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update () 
	{
	}
}
