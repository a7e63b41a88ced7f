/*
 * Turns gameplay events into Animator parameter changes for the character. Start finds the
 * Controller on this object or a parent. Jump and both turns do nothing while the sprint bonus or
 * the start booster is active, and most movement calls do nothing while layer 0 is in the Dead
 * state. Dead and WakeUp set or clear the IsDead bool together with their triggers, so the state
 * machine can tell a death from a revival.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour {
    public delegate void AnimationHandle();
	
    Controller controller;
	float speed_Run;
    int rollState = Animator.StringToHash("Roll");
    public Animator animator;
    /// <summary>
    /// Write-only, and it just forwards to the Speed float parameter.
    /// </summary>
    public float Speed
    {
        set{
            animator.SetFloat("Speed", value);
        }
    }
    int deathHash;
	void Start () {
        // Jump, TurnLeft and TurnRight read controller without a null check, so they need this
        // lookup to succeed.
        controller = transform.GetComponentInParent<Controller>();
        if (controller == null)
        {
            Debug.LogError("Controller not found");
        }
        // The full path hash of the death state is stored here.
        deathHash = Animator.StringToHash("Base Layer.Dead");
	}


    public void Jump()
    {
        // Sprint and the start booster both lock the character, so jumps are not triggered during
        // them.
        if (controller.activeBonusTime.ContainsKey(Item.TypeItem.ItemSprint) || controller.isBoosterStart)
            return;

        // Checks the state name on layer 0, so a trigger does not queue up during the death
        // animation.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        animator.SetTrigger("Jump");
    }
    public void Roll(bool v)
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        animator.SetBool("Roll", v);
    }
    public void TurnLeft()
    {
        if (controller.activeBonusTime.ContainsKey(Item.TypeItem.ItemSprint) || controller.isBoosterStart)
            return;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        animator.SetTrigger("JumpLeft");
    }
    public void TurnRight()
    {
        if (controller.activeBonusTime.ContainsKey(Item.TypeItem.ItemSprint) || controller.isBoosterStart)
            return;

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        animator.SetTrigger("JumpRight");
    }
    public void Dead()
    {
        // The trigger starts the death animation, and the bool keeps the character in it until
        // WakeUp clears it.
        animator.SetTrigger("Death");
        animator.SetBool("IsDead", true);
    }
    public void WakeUp()
    {
        // IsDead is cleared before the trigger, so the WakeUp transition is not held back by the
        // dead flag.
        animator.SetBool("IsDead", false);
        animator.SetTrigger("WakeUp");
    }
    public void Walk()
    {
        animator.SetTrigger("Chest");
    }
    public void Chest()
    {
        animator.SetTrigger("Chest");
    }
    public void Magnet(bool b)
    {
        animator.SetBool("Magnet", b);
    }
    public void Sprint(bool b)
    {
        animator.SetBool("Sprint", b);
    }

    public void Run()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Dead"))
        {
            return;
        }
        animator.SetTrigger("Run");
    }

    public void SetGrounded(bool value)
    {
        animator.SetBool("Grounded", value);
    }
}
