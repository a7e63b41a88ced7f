/*
 * Each LateUpdate places the camera from its target, taken from Controller.instace while none is
 * set; offset and angles are lerped by blend, which MoveToGamePlayView's tween drives from 0 to 1
 * over moveDuration, and the camera stays put while the mystery box UI is up.
 */
using UnityEngine;

// On the main camera: keeps an offset from the player; MoveToGamePlayView tweens from the start view
// (offset and angles of the scene) to the running view.
public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instace;

    public Transform target;
    public Vector3 startOffset = new Vector3(0f, 2f, -5f);
    public Vector3 startAngles = new Vector3(10f, 0f, 0f);
    public Vector3 gamePlayOffset = new Vector3(0f, 4f, -7f);
    public Vector3 gamePlayAngles = new Vector3(20f, 0f, 0f);
    public float moveDuration = 1f;
    public float followX = 0.5f;

    float blend;

    void Awake()
    {
        instace = this;
    }

    public void MoveToGamePlayView()
    {
        LeanTween.value(gameObject, SetBlend, 0f, 1f, moveDuration);
    }

    void SetBlend(float value)
    {
        blend = value;
    }

    void LateUpdate()
    {
        if (target == null && Controller.instace != null)
            target = Controller.instace.transform;
        if (target == null || (GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.MysteryBoxUI))
            return;
        Vector3 offset = Vector3.Lerp(startOffset, gamePlayOffset, blend);
        Vector3 p = target.position;
        // Height ignores the target, and x follows only a followX share of it: at blend 0.5 and
        // target x 2, offset is (0, 3, -6), so x is 1 and y is 3.
        transform.position = new Vector3(p.x * followX + offset.x, offset.y, p.z + offset.z);
        Vector3 a = Vector3.Lerp(startAngles, gamePlayAngles, blend);
        transform.rotation = Quaternion.Euler(a.x, a.y, a.z);
    }
}
