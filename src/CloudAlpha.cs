/*
 * Fades a cloud mesh in from transparent through the shader's _Alpha value. Awake starts it at 0.
 * OnSpawned tweens it linearly from 0 to 1 over 1.5 seconds, and OnDespawned sets it back to 0 for
 * the next use.
 */
using UnityEngine;

public class CloudAlpha : MonoBehaviour
{

    MeshRenderer renderer;

    public void Awake()
    {
        renderer = GetComponentInChildren<MeshRenderer>();
        SetCloudAlpha(0.0f);
    }

    public void SetCloudAlpha(float alpha)
    {
        // Without a child MeshRenderer, every call only logs a warning.
        if (renderer == null)
        {
            Debug.LogWarning("Cannot change cloud alpha, no renderes found");
            return;
        }
        renderer.material.SetFloat("_Alpha", alpha);
    }

    void OnSpawned()
    {
        LeanTween.value(gameObject, SetCloudAlpha, 0f, 1f, 1.5f)
        .setEase(LeanTweenType.linear)
        .setUseEstimatedTime(true);
    }

    void OnDespawned()
    {
        SetCloudAlpha(0f);
    }
}
