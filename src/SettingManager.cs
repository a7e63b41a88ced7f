/*
 * Plain data for each level setting. SettingItem groups a Setting with its prefabs, lightmaps,
 * fog, shadow, sky and water values, all filled in through the Unity inspector. SettingManager
 * only exposes the list of these items and a list of integer preload counts. Neither class
 * contains logic.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SettingItem
{
    public Setting setting;

    public List<GameObject> itemsPrefabs;
    public List<GameObject> decorationsPrefabs;
    public List<GameObject> cloudsPrefabs;
    public List<GameObject> sideDecorationsPrefabs;

    public GameObject floorPrefab;
    public GameObject transitionPrefab;
    public GameObject levelEndPrefab;

    //some map nature is lightmapped
    public Texture2D floorLightmap;
    public Texture2D endLightmap;
    public Texture2D transitionLightmap;

    public GameObject prizePrefab;
    public Vector3 prizePosition;

    public Color fogColor;
    public float fogDensity;

    public Material obstaclesShadowMaterial;
    public Color shadowTintColor;
    public Color obstaclesTintColor;

    public Texture2D skyBoxTexture;

    public Vector3 waterPosition;
    public Vector3 waterScale;
    public float waterWaveScale;

    /// <summary>
    /// Separate from the water position and scale fields, which stay set even when the water is
    /// off.
    /// </summary>
    public bool waterEnabled;

    
}
    

public class SettingManager : MonoBehaviour
{
    public List<SettingItem> items;
    public List<int> preloadCount;
}
