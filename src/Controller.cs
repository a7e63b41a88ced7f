/*
 * Drives the player each frame. Update moves it forward, eases x toward the current lane, follows
 * the floor or a jump arc, and ticks the roll, grace, start-booster and bonus timers before
 * reporting distance and progress. CheckInput reads one arrow key or a one-finger swipe, swapped
 * while the inverter bonus runs, and Action maps it to a lane change, jump or roll. Active bonuses
 * are keys in activeBonusTime: StartBonus adds them with a progress bar, and UpdateBonuses counts
 * them down and turns their effects off. HitObstacle ends play and calls GameController.OnCrash;
 * Revive resumes, and EndRun expires every bonus.
 */
using System.Collections.Generic;
using UnityEngine;

// The player (tag "Player", a BoxCollider standing on y 0, or on a transition's ramp). Lanes: pattern column i (0..4) stands at
// x = (i - 2) * FloorGenerator.columnWidth (LaneWidth without a FloorGenerator); the three lanes Left,
// Middle, Right are columns 1 to 3. Runs along +z while GameAttribute.isPlaying and not pause.
public class Controller : MonoBehaviour
{
    public const float LaneWidth = 2f;

    public enum Position { Left, Middle, Right }
    public enum DirectionInput { Null, Left, Right, Up, Down }

    /// <summary>
    /// Set by Awake, so it refers to the last Controller awakened.
    /// </summary>
    public static Controller instace;

    public float speed = 12f, sprintSpeed = 24f, laneChangeSpeed = 12f;
    public float jumpHeight = 2.5f, bonusJumpHeight = 4.5f, gravity = 40f, rollDuration = 0.8f;
    // a bonus lasts bonusBaseTime plus bonusTimePerLevel for each Upgrades level
    public float bonusBaseTime = 5f, bonusTimePerLevel = 1f, multiplyBonusValue = 2f;
    // the START and SUPER_START boosters sprint this far from the start
    public float startBoosterLength = 100f, superStartBoosterLength = 250f;
    // no crash for this long after a continue or the end of a sprint
    public float reviveGraceTime = 2f;
    public float swipeLength = 40f;
    // the Magnet object, on while ItemMagnet runs
    public GameObject magnet;
    public AnimationManager animationManager;

    /// <summary>
    /// Seconds left for each running bonus; a key's presence alone makes the bonus active for
    /// CoinValue, Sprinting, Jump and CheckInput.
    /// </summary>
    public Dictionary<Item.TypeItem, float> activeBonusTime = new Dictionary<Item.TypeItem, float>();
    /// <summary>
    /// The progress bar and full duration of each bonus, used to draw the bar as the fraction of
    /// time left.
    /// </summary>
    Dictionary<Item.TypeItem, UIProgressBar> bonusBars = new Dictionary<Item.TypeItem, UIProgressBar>();
    Dictionary<Item.TypeItem, float> bonusDuration = new Dictionary<Item.TypeItem, float>();

    public bool isBoosterStart;
    public bool blockInput;
    public float progressInPercent;
    public Position positionStand = Position.Middle;
    public DirectionInput directInput;

    public Vector3 currentPosCharacter { get { return transform.position; } }

    /// <summary>
    /// started stays false until the first Update in which play is running, so BeginRun happens
    /// exactly once.
    /// </summary>
    bool started, grounded = true, swiping;
    float verticalSpeed, rollLeft, graceLeft, boosterEndZ, groundY;
    Vector2 swipeStart;
    BoxCollider box;
    Vector3 boxSize, boxCenter;
    Item lastObstacle;

    void Awake()
    {
        instace = this;
        box = GetComponent<BoxCollider>();
        if (box != null)
        {
            boxSize = box.size;
            boxCenter = box.center;
        }
        if (animationManager == null)
            animationManager = GetComponentInChildren<AnimationManager>();
        if (magnet != null)
            magnet.SetActive(false);
        // The starting height is the base level; the floor's GroundHeight is added on top of it.
        groundY = transform.position.y;
    }

    public float CoinValue
    {
        // With globalMultiplyValue 3 and the multiply bonus running at 2, each coin is worth 6;
        // without the bonus it is worth 3.
        get { return GameAttribute.gameAttribute.globalMultiplyValue * (activeBonusTime.ContainsKey(Item.TypeItem.ItemMultiply) ? multiplyBonusValue : 1f); }
    }

    bool Sprinting
    {
        get { return isBoosterStart || activeBonusTime.ContainsKey(Item.TypeItem.ItemSprint); }
    }

    void Update()
    {
        GameAttribute ga = GameAttribute.gameAttribute;
        // Nothing moves and no timer runs while paused or not playing; frames skipped this way are
        // not made up afterwards.
        if (ga == null || !ga.isPlaying || ga.pause)
            return;
        if (!started)
            BeginRun();
        // CheckInput stores the direction in directInput as well as returning it, so Action
        // receives the same value.
        if (!blockInput && CheckInput() != DirectionInput.Null)
            Action(directInput);

        float dt = Time.deltaTime;
        Vector3 p = transform.position;
        p.z += (Sprinting ? sprintSpeed : speed) * dt;
        // (int)positionStand - 1 gives -1, 0 or 1, so with no FloorGenerator the Right lane sits
        // at x 2.
        float laneX = ((int)positionStand - 1) * (FloorGenerator.Instance != null ? FloorGenerator.Instance.columnWidth : LaneWidth);
        // x moves at most laneChangeSpeed * dt toward the lane and snaps once within one step, so
        // it never overshoots; at 12 and dt 0.02 that is 0.24 per frame, and from 1.9 to 2 it
        // snaps.
        p.x = Mathf.Abs(laneX - p.x) <= laneChangeSpeed * dt ? laneX : p.x + Mathf.Sign(laneX - p.x) * laneChangeSpeed * dt;
        // The ground is sampled at the new z, so ramps on the floor move the player up and down.
        float ground = groundY + (FloorGenerator.Instance != null ? FloorGenerator.Instance.GroundHeight(p.z) : 0f);
        // On the ground the height follows the floor directly, so no falling happens on ramps.
        if (grounded)
            p.y = ground;
        else
        {
            verticalSpeed -= gravity * dt;
            p.y += verticalSpeed * dt;
            // Landing clamps to the ground and re-marks the player as grounded.
            if (p.y <= ground)
            {
                p.y = ground;
                grounded = true;
                Anim(a => a.SetGrounded(true));
            }
        }
        transform.position = p;

        // rollLeft is decremented inside the condition, and EndRoll runs in the frame it crosses
        // zero.
        if (rollLeft > 0 && (rollLeft -= dt) <= 0)
            EndRoll();
        if (graceLeft > 0)
            graceLeft -= dt;
        // The start booster ends on reaching boosterEndZ and grants the grace time; the sprint
        // animation stops only if no sprint bonus is still running.
        if (isBoosterStart && p.z >= boosterEndZ)
        {
            isBoosterStart = false;
            graceLeft = reviveGraceTime;
            if (!Sprinting)
                Anim(a => a.Sprint(false));
        }
        UpdateBonuses(dt);

        // Distance is measured from GameController's start position and is never negative.
        ga.distance = Mathf.Max(0f, p.z - GameController.instace.posStart.z);
        // For example 300 of a 600-length mission gives 0.5; the value is capped at 1.
        progressInPercent = Mathf.Min(1f, ga.distance / MissionManager.Instance.Current.MissionLength);
    }

    void BeginRun()
    {
        started = true;
        GameAttribute ga = GameAttribute.gameAttribute;
        Anim(a => a.Run());
        Anim(a => a.Speed = speed);
        if (ga.startBooster || ga.superStartBooster)
        {
            isBoosterStart = true;
            // The booster target is measured from where the run began, for example z 0 with the
            // super booster gives 250.
            boosterEndZ = transform.position.z + (ga.superStartBooster ? superStartBoosterLength : startBoosterLength);
            Anim(a => a.Sprint(true));
        }
    }

    void Anim(System.Action<AnimationManager> act)
    {
        // All animation calls go through here, so the controller also runs without an
        // AnimationManager or animator.
        if (animationManager != null && animationManager.animator != null)
            act(animationManager);
    }

    public DirectionInput CheckInput()
    {
        DirectionInput d = DirectionInput.Null;
        // Keys are checked before touches and the else-if chain yields at most one direction per
        // frame.
        if (Input.GetKeyDown(KeyCode.LeftArrow)) d = DirectionInput.Left;
        else if (Input.GetKeyDown(KeyCode.RightArrow)) d = DirectionInput.Right;
        else if (Input.GetKeyDown(KeyCode.UpArrow)) d = DirectionInput.Up;
        else if (Input.GetKeyDown(KeyCode.DownArrow)) d = DirectionInput.Down;
        else if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            // A touch's first frame only records the start point; later frames compare against it.
            if (t.phase == TouchPhase.Began)
            {
                swiping = true;
                swipeStart = t.position;
            }
            else if (swiping)
            {
                Vector2 delta = t.position - swipeStart;
                // The threshold uses the larger axis and the dominant axis picks the direction,
                // with ties going vertical: a delta of (-50, 20) gives Left. Clearing swiping
                // makes one swipe give one direction, and a finger lifted short of swipeLength
                // cancels the swipe.
                if (Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y)) >= swipeLength)
                {
                    swiping = false;
                    if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                        d = delta.x < 0 ? DirectionInput.Left : DirectionInput.Right;
                    else
                        d = delta.y < 0 ? DirectionInput.Down : DirectionInput.Up;
                }
                else if (t.phase == TouchPhase.Ended)
                    swiping = false;
            }
        }
        // While the inverter bonus runs, every direction is swapped with its opposite before
        // anyone sees it.
        if (activeBonusTime.ContainsKey(Item.TypeItem.ItemInvertor))
        {
            switch (d)
            {
                case DirectionInput.Left: d = DirectionInput.Right; break;
                case DirectionInput.Right: d = DirectionInput.Left; break;
                case DirectionInput.Up: d = DirectionInput.Down; break;
                case DirectionInput.Down: d = DirectionInput.Up; break;
            }
        }
        // directInput is overwritten every call, including with Null when nothing was pressed.
        directInput = d;
        return d;
    }

    /// <summary>
    /// Clears a half-finished swipe as well, so a swipe begun before a crash cannot fire
    /// afterwards.
    /// </summary>
    public void ResetInput()
    {
        directInput = DirectionInput.Null;
        swiping = false;
    }

    public void Action(DirectionInput input)
    {
        switch (input)
        {
            case DirectionInput.Left:
            case DirectionInput.Right:
                // Stored so that CheckLane, which reads directInput, sees this input.
                directInput = input;
                CheckLane();
                break;
            case DirectionInput.Up:
                Jump();
                break;
            case DirectionInput.Down:
                TryRoll();
                break;
        }
    }

    public void CheckLane()
    {
        // The enum steps by one per input; at an edge lane the input is ignored, so Left from Left
        // does nothing.
        if (directInput == DirectionInput.Left && positionStand != Position.Left)
        {
            positionStand--;
            Anim(a => a.TurnLeft());
        }
        else if (directInput == DirectionInput.Right && positionStand != Position.Right)
        {
            positionStand++;
            Anim(a => a.TurnRight());
        }
    }

    public void Jump()
    {
        // Only a grounded player can jump, so there is no double jump.
        if (!grounded)
            return;
        // Jumping cancels a roll and restores the full collider first.
        if (rollLeft > 0)
            EndRoll();
        float h = activeBonusTime.ContainsKey(Item.TypeItem.ItemJump) ? bonusJumpHeight : jumpHeight;
        // Starting at sqrt(2 * gravity * h) the arc peaks at exactly h: with gravity 40 that is
        // about 14.1 for 2.5 and about 19.0 for the 4.5 bonus jump.
        verticalSpeed = Mathf.Sqrt(2f * gravity * h);
        grounded = false;
        Anim(a => a.SetGrounded(false));
        Anim(a => a.Jump());
    }

    // a lower collider for rollDuration; in the air it pulls the player down first
    public void TryRoll()
    {
        // In the air the player is given the bonus jump's speed downward, and gravity keeps
        // pulling after that.
        if (!grounded)
            verticalSpeed = -Mathf.Sqrt(2f * gravity * bonusJumpHeight);
        // Rolling again while rolling restarts the full rollDuration.
        rollLeft = rollDuration;
        if (box != null)
        {
            // Half height with the center lowered by a quarter keeps the bottom in place: the
            // bottom stays at center - size/2.
            box.size = new Vector3(boxSize.x, boxSize.y * 0.5f, boxSize.z);
            box.center = new Vector3(boxCenter.x, boxCenter.y - boxSize.y * 0.25f, boxCenter.z);
        }
        Anim(a => a.Roll(true));
    }

    void EndRoll()
    {
        // Restores the size and center saved in Awake; calling it when not rolling leaves them as
        // they are.
        rollLeft = 0;
        if (box != null)
        {
            box.size = boxSize;
            box.center = boxCenter;
        }
        Anim(a => a.Roll(false));
    }

    public static Upgrades.Bonuses UpgradeOf(Item.TypeItem type)
    {
        switch (type)
        {
            case Item.TypeItem.ItemJump: return Upgrades.Bonuses.JUMP;
            case Item.TypeItem.ItemMagnet: return Upgrades.Bonuses.MAGNET;
            case Item.TypeItem.ItemSprint: return Upgrades.Bonuses.SPRINT;
            case Item.TypeItem.ItemInvertor: return Upgrades.Bonuses.INVERTOR;
            // ItemMultiply, and any type not listed, counts as the MULTIPLY upgrade.
            default: return Upgrades.Bonuses.MULTIPLY;
        }
    }

    public float BonusDuration(Item.TypeItem type)
    {
        // At the default values an upgrade level of 3 gives 5 + 3 = 8 seconds.
        return bonusBaseTime + bonusTimePerLevel * Upgrades.GetBonusLevel(UpgradeOf(type));
    }

    public void StartBonus(Item.TypeItem type)
    {
        // Picking up a bonus that is already running restarts it at the full, freshly computed
        // duration rather than adding time.
        float duration = BonusDuration(type);
        bonusDuration[type] = duration;
        activeBonusTime[type] = duration;
        // A bar is fetched only for a bonus without one; if none is free, the bonus runs without a
        // bar.
        if (!bonusBars.ContainsKey(type) && ProgressBars.instance != null)
        {
            UIProgressBar bar = ProgressBars.instance.GetFreeProgressBar(type);
            if (bar != null)
            {
                bar.value = 1f;
                bonusBars[type] = bar;
            }
        }
        SetBonusEffect(type, true);
    }

    void SetBonusEffect(Item.TypeItem type, bool on)
    {
        if (type == Item.TypeItem.ItemMagnet)
        {
            if (magnet != null)
                magnet.SetActive(on);
            Anim(a => a.Magnet(on));
        }
        else if (type == Item.TypeItem.ItemSprint && !isBoosterStart)
        {
            Anim(a => a.Sprint(on));
            // The end of a sprint grants the grace time, just like the end of the booster.
            if (!on)
                graceLeft = reviveGraceTime;
        }
    }

    void UpdateBonuses(float dt)
    {
        // The loop goes over a copy of the keys because entries are changed and removed inside it,
        // which would break enumeration of the dictionary itself.
        foreach (Item.TypeItem type in new List<Item.TypeItem>(activeBonusTime.Keys))
        {
            // A bonus ends when the time left reaches zero or less: 0.01 seconds left with dt 0.02
            // removes it.
            float left = activeBonusTime[type] - dt;
            UIProgressBar bar;
            bonusBars.TryGetValue(type, out bar);
            if (left > 0)
            {
                activeBonusTime[type] = left;
                // The bar shows the fraction of time left, for example 4 of 8 seconds gives 0.5.
                if (bar != null)
                    bar.value = left / bonusDuration[type];
                continue;
            }
            // Removing the key is what switches the bonus off everywhere; then its bar is hidden
            // and freed and its effect ends.
            activeBonusTime.Remove(type);
            if (bar != null)
                ProgressBars.HideProgressBar(bar);
            bonusBars.Remove(type);
            SetBonusEffect(type, false);
        }
    }

    public void HitObstacle(Item obstacle)
    {
        GameAttribute ga = GameAttribute.gameAttribute;
        // Hits are ignored once play has stopped or the player is already dead, so a crash is
        // reported only once.
        if (!ga.isPlaying || ga.life <= 0)
            return;
        // While sprinting, obstacles are smashed instead of ending the run.
        if (Sprinting)
        {
            obstacle.Smash();
            return;
        }
        // During the grace time obstacles are passed through without a crash.
        if (graceLeft > 0)
            return;
        // Remembered so that Revive can smash the obstacle that ended the run.
        lastObstacle = obstacle;
        Anim(a => a.Dead());
        ga.life = 0;
        ga.isPlaying = false;
        ResetInput();
        GameController.instace.OnCrash();
    }

    public void Revive()
    {
        GameAttribute ga = GameAttribute.gameAttribute;
        // Smashing the fatal obstacle keeps the revived player from hitting it again at once.
        if (lastObstacle != null)
            lastObstacle.Smash();
        Vector3 p = transform.position;
        // y returns to the base height and the player is grounded, so the next Update puts it on
        // the floor height there.
        p.y = groundY;
        transform.position = p;
        grounded = true;
        verticalSpeed = 0;
        EndRoll();
        graceLeft = reviveGraceTime;
        ga.life = 1;
        ga.isPlaying = true;
        Anim(a => a.WakeUp());
        Anim(a => a.Run());
    }

    public void EndRun()
    {
        // Zeroing every timer and then updating with dt 0 expires them all in one pass, since 0 is
        // not greater than 0; bars are hidden and effects turned off.
        foreach (Item.TypeItem type in new List<Item.TypeItem>(activeBonusTime.Keys))
            activeBonusTime[type] = 0f;
        UpdateBonuses(0f);
        isBoosterStart = false;
        Anim(a => a.Speed = 0f);
    }
}
