/*
 * Drives a pooled moving obstacle. It waits until the player is less than 18.75 units behind it,
 * then slides backward each frame and loops its sound effect. It stops for good once a backward
 * raycast finds Ground within DISTANCE_TO_GROUND. The pool's spawn and despawn messages reset the
 * animator and flags so that a reused instance starts over.
 */
using UnityEngine;


public class MovingObstacle : MonoBehaviour
{
    private const float DISTANCE_TO_GROUND = 3.28f;

    Item item;
    bool isMoving;
    bool hitIntoObstacleOrGround;
    int groundLayer;
    /// <summary>
    /// Typed as Behaviour so that either an Animator or a legacy Animation found on a child can be
    /// switched through enabled.
    /// </summary>
    Behaviour animator;

    /// <summary>
    /// Local offset of the item's RandomMoveObject, added to the ray origin so the ray starts at
    /// the model and not at the root. It stays zero when there is no such object.
    /// </summary>
    Vector3 modelPosition;

    void Start()
    {
        item = GetComponent<Item>();
        groundLayer = LayerMask.NameToLayer("Ground");
        hitIntoObstacleOrGround = false;
        isMoving = false;
        animator = transform.GetComponentInChildren<Animator>();
        if (animator == null)
        {
            animator = transform.GetComponentInChildren<Animation>();

        }
        if (item != null && item.RandomMoveObject != null)
        {
            modelPosition = item.RandomMoveObject.transform.localPosition;
        }
        if (animator != null)
        {
            animator.enabled = false;
        }
    }

    private void OnSpawned()
    {
        if (animator != null)
        {
            animator.enabled = false;
        }
    }

    /// <summary>
    /// Clears both flags so the next spawn waits for the player again, and stops and forgets the
    /// item's audio source.
    /// </summary>
    private void OnDespawned()
    {
        isMoving = false;
        hitIntoObstacleOrGround = false;
        if (animator != null)
        {
            animator.enabled = true;
        }
        if (item.itemAudio != null)
        {
            item.itemAudio.Stop();
            item.itemAudio = null;
        }
        if (audio != null)
        {
            Destroy(audio);
        }
    }

    void Update()
    {
        // A stopped obstacle stays stopped until it is despawned.
        if (hitIntoObstacleOrGround)
        {
            return;
        }
        if (item.typeItem == Item.TypeItem.Moving_Obstacle &&
           GameAttribute.gameAttribute != null && !GameAttribute.gameAttribute.pause &&
           GameAttribute.gameAttribute.isPlaying)
        {
            if (!isMoving)
            {
                // For example, an obstacle at z 120 with the player at 102 is 18 apart, so it
                // starts moving.
                if (transform.position.z - Controller.instace.transform.position.z < 18.75f)
                {
                    isMoving = true;
                    if (animator != null)
                    {
                        animator.enabled = true;
                    }
                }
            }
            else
            {

                RaycastHit hit;
                Ray ray = new Ray(transform.position + modelPosition + Vector3.up, Vector3.back);
                int mask = 1 << groundLayer;
                // Casts 10 units backward from one unit above the model and hits only Ground
                // colliders.
                bool hasHit = Physics.Raycast(ray, out hit, 10f, mask);

                if (hasHit)
                {
                    int layer = hit.collider.gameObject.layer;

                    if (layer == groundLayer && hit.distance <= DISTANCE_TO_GROUND)
                    {
                        if (animator != null)
                        {
                            animator.enabled = false;
                        }
                        hitIntoObstacleOrGround = true;
                    }
                }




                // This still runs on the frame the ground is reached; from the next frame on, the
                // early return holds the obstacle still.
                transform.Translate(Vector3.back * item.speedMove * Time.deltaTime);

                if (!SoundManager.Instance.offTheSFX && !string.IsNullOrEmpty(item.sfxName))
                {
                    if (item.itemAudio == null)
                    {
                        // The audio source is created on the animator's object, or on this one
                        // when the model has no animator.
                        item.itemAudio = SoundManager.PlaySFX(animator != null ? animator.gameObject : gameObject, item.sfxName);
                    }
                    // Restarts the clip whenever it has ended, so the sound repeats while the
                    // obstacle moves.
                    if (!item.itemAudio.isPlaying && !SoundManager.IsSFXMuted())
                    {
                        SoundManager.PlaySFX(item.itemAudio, item.sfxName);
                    }
                }
                else if (item.itemAudio != null)
                {
                    item.itemAudio.Stop();
                    item.itemAudio = null;

                    if (audio != null)
                    {
                        Destroy(audio);
                    }
                }



            }
        }
    }
}
