/*
 * Runs the mystery box reward screen. The first click or touch draws a random bonus from the
 * MagicBoxGenerator and grants it at once. It also spawns the prize model inside the box, shows
 * the bonus text and starts the box animation, and Update then floats the prize upward and grows
 * it. A later click, while MysteryBoxUI is set, destroys the prize, clears that flag and restores
 * the main camera from the prev fields, which are not set in this class.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryBox : MonoBehaviour {

    /// <summary>
    /// Per-bonus prize settings: the prefab to spawn, the height it rises to, and its start and end
    /// scale.
    /// </summary>
    [System.Serializable]
    public class BonusAnimation
    {
        public MagicBoxGenerator.MagicBoxBonus type;
        public GameObject gameobject;
        public float endPosition;
        public float endScale;
        public float startScale;
    }

    public GameObject magicBoxPref;
    public GameObject label;
    public List<BonusAnimation> animations = new List<BonusAnimation>();
    public Vector3 cameraPos = new Vector3(0, 0, -1.5f);
    public Quaternion cameraRotation = Quaternion.identity;
    public float cameraFOV = 80;

    private MagicBoxGenerator bonusGenerator;

    private bool isAnimation = false;
    private Animator boxAnimation;
    [HideInInspector]
    public bool boxOpen = false;

    private BonusAnimation prizeAnimation = null;
    private MagicBoxGenerator.BonusChance rndBonus;

    private Transform prize = null;

    [HideInInspector]
    public Vector3 prevCameraPos;
    [HideInInspector]
    public Quaternion prevCameraRotation;
    [HideInInspector]
    public float prevCameraFOV;

    void Awake()
    {
        bonusGenerator = GetComponent<MagicBoxGenerator>();
        boxOpen = false;
        boxAnimation = magicBoxPref.GetComponentInChildren<Animator>();
    }

    void Update() {
        // A mouse button press and a touch that has just begun each count as a click.
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            OnClick();
        }
        if (prizeAnimation != null && prize!= null && isAnimation)
        {
            if (prize.localPosition.y < prizeAnimation.endPosition)
            {
                // Each frame this moves the prize up by a deltaTime*0.8 share of endPosition, for
                // example 0.016 of it at 0.02 s per frame. It stops once y reaches endPosition,
                // and the last step can pass it.
                prize.localPosition = Vector3.Lerp(prize.localPosition, prize.localPosition + new Vector3(0, prizeAnimation.endPosition, 0), Time.deltaTime * 0.8f);
            }
            if (prize.localScale.z < prizeAnimation.endScale)
            {
                // Eases the uniform scale toward endScale by a deltaTime*0.7 share of the
                // remaining gap, judged by the z component, so growth slows near the target.
                prize.localScale = Vector3.Lerp(prize.localScale, new Vector3(prizeAnimation.endScale, prizeAnimation.endScale, prizeAnimation.endScale), Time.deltaTime * 0.7f);
            }
        }
    }

    public void Play()
    {
		print(transform.position);
        boxAnimation.enabled = true;
        RotateModel rModel = magicBoxPref.GetComponent<RotateModel>();
        if (rModel != null) { rModel.enabled = true; rModel.rotationSpeed = 2; }
    }

    public void OnClick()
    {
        if (!isAnimation && !boxOpen)
        {
            SoundManager.PlaySFX(SoundManager.Load("magicbox"));
            GenerateItem();
            label.GetComponent<UILabel>().text = Localization.Get(rndBonus.text);
            label.SetActive(true);
            Play();
            boxOpen = true;
            isAnimation = true;
        }
        else if (boxOpen && GameAttribute.gameAttribute.MysteryBoxUI)
        {
            Destroy(prize.gameObject);
            GameAttribute.gameAttribute.MysteryBoxUI = false;
            Camera.main.transform.position = prevCameraPos;
            Camera.main.transform.rotation = prevCameraRotation;
            Camera.main.fieldOfView = prevCameraFOV;
        }


    }

    public void GenerateItem()
    {
        rndBonus = bonusGenerator.GetRandomBonus();
        Debug.Log(rndBonus.type);
        Debug.Log(rndBonus.count);
        // Takes the first entry whose type matches; if none matches, prizeAnimation keeps its
        // earlier value.
        foreach (BonusAnimation anim in animations)
        {
            if (anim.type == rndBonus.type)
            {
                prizeAnimation = anim;
                break;
            }
        }
        prize = ((GameObject)Instantiate(prizeAnimation.gameobject, Vector3.zero, Quaternion.identity)).transform;
        // The prize is parented to the box so that the rise and scale in Update happen in the
        // box's local space.
        prize.parent = magicBoxPref.transform;
        prize.localPosition = Vector3.zero;
        prize.localRotation = Quaternion.identity;
        prize.localScale = new Vector3(prizeAnimation.startScale, prizeAnimation.startScale, prizeAnimation.startScale);
        RotateModel mod = prize.GetComponent<RotateModel>();
        if (mod != null) { mod.rotationSpeed = 2; }

        // The reward, for the drawn count, is granted here, before the box animation plays.
        switch (rndBonus.type)
        {
            case MagicBoxGenerator.MagicBoxBonus.Coin:
                MoneyManager.instance.AddMoney(false, rndBonus.count, false);
                break;
            case MagicBoxGenerator.MagicBoxBonus.Milk:
                MoneyManager.instance.AddMoney(true, rndBonus.count, false);
                break;
            case MagicBoxGenerator.MagicBoxBonus.Start:
                Boosters.AddBoosters(Boosters.Booster.START, rndBonus.count);
                break;
            case MagicBoxGenerator.MagicBoxBonus.SuperStart:
                Boosters.AddBoosters(Boosters.Booster.SUPER_START, rndBonus.count);
                break;
            case MagicBoxGenerator.MagicBoxBonus.DoubleCoins:
                Boosters.AddBoosters(Boosters.Booster.DOUBLE_COINS, rndBonus.count);
                break;
            case MagicBoxGenerator.MagicBoxBonus.GoldenRain:
                Boosters.AddBoosters(Boosters.Booster.GOLDEN_RAIN, rndBonus.count);
                break;
        }
    }
}
