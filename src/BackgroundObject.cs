/*
 * Picks one background image for the current mission's setting and keeps it placed relative to the
 * player. Start filters allSprites by setting and chooses one at random. It applies the texture,
 * the shader offset, the rotation and the scale. If nothing matches, the object is switched off.
 * Each frame, Update eases the object toward the player's z plus the sprite's offset, while x and
 * y stay fixed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundObject : MonoBehaviour {


    [System.Serializable]
    public class PlaneSprite
    {
        public Setting setting;
        public Vector3 position;
        public Vector3 rotate;
        public Vector3 scale;
        public float shaderX;
        public Texture image;
    }

    [System.Serializable]
    public class BackgroundModel
    {
        public Setting setting;
        public Vector3 position;
        public Vector3 rotate;
        public Vector3 scale;
        public float shaderX;
        public GameObject model;
        public GameObject material;
    }


    [HideInInspector]
    public PlaneSprite currentSprite;
    [HideInInspector]
    public BackgroundModel currentModel;
    GameObject currentModelObject;
	void Start () {
        // Only entries whose setting equals the current mission's setting are candidates.
        List<PlaneSprite> sprites = allSprites.FindAll(x=>x.setting==MissionManager.Instance.Current.setting);
        if (sprites.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so with 3 matches the index is 0,
            // 1 or 2.
            currentSprite = sprites[Random.Range(0, sprites.Count)];
            transform.renderer.material.SetTexture("_MainTex", currentSprite.image);
            transform.renderer.sharedMaterial.SetFloat("_OffsetX", currentSprite.shaderX);
            transform.eulerAngles = currentSprite.rotate;
            transform.localScale = currentSprite.scale;
        }
        else
        {
            // With no match currentSprite stays null, and both position updates skip on that null
            // check.
            gameObject.SetActive(false);
        }
        if (Controller.instace!=null && currentSprite!=null)
            transform.position = new Vector3(currentSprite.position.x, currentSprite.position.y, Controller.instace.transform.position.z + currentSprite.position.z);
	}

    
    public float destroyDistance;
    public float distanceForNextModelMin;
    public float distanceForNextModelMax;
    [Range(0f, 1f)]
    public float modelSpeed = 0.5f;
    public List<PlaneSprite> allSprites = new List<PlaneSprite>();
    public List<BackgroundModel> allModels = new List<BackgroundModel>();
    Vector3 modelPos = new Vector3(0,0, 0);
    bool isModel = false;
    float distanceForNext;
	// Update is called once per frame
	void Update () 
    {
        if (Controller.instace!=null && currentSprite!=null)
            transform.position = Vector3.Lerp(transform.position, new Vector3(currentSprite.position.x, currentSprite.position.y, Controller.instace.transform.position.z + currentSprite.position.z), Time.deltaTime * 5);
	}
}
