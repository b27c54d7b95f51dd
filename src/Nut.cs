/*
 * Switches the animator between attack and idle by counting zombies that overlap this trigger. The
 * count rises on each enter and falls on each exit, never below zero. Idle returns only when the
 * count is back to zero.
 */
using UnityEngine;

public class Nut : MonoBehaviour
{
    [Header("动画控制")]
    public Animator animator;
    private int zombieCount = 0; // 当前接触僵尸数量

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Zombies"))
        {
            zombieCount++;
            if (zombieCount > 0)
            {
                animator.SetBool("attack", true);
                animator.SetBool("idle", false);
            }
               
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Zombies"))
        {
            zombieCount = Mathf.Max(0, zombieCount - 1);
            if (zombieCount == 0)
            {
                animator.SetBool("idle", true);
                animator.SetBool("attack", false);
            }
        }
    }
}
