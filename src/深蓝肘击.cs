/*
 * On contact with a Zombies-tagged collider that has HPcontrol, passes bulletDamage to AddHp,
 * highlights the zombie, and calls Die at zero or below. Half the time it also knocks the zombie
 * back to the right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class 深蓝肘击 : MonoBehaviour
{
    [Header("伤害设置")]
    public int bulletDamage = 100;

    public float knockbackForce = 5f; // 击退力度
    public float knockbackDuration = 0.2f; // 击退持续时间

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Zombies"))
        {
            HPcontrol zombieHp = collider.GetComponent<HPcontrol>();
            if (zombieHp != null)
            {
                // 50% 概率后退敌人
                if (Random.value < 0.5f)
                {
                    ApplyKnockback(collider.gameObject, Vector2.right);
                }
                zombieHp.Highlight();
                zombieHp.AddHp(bulletDamage);

                // 如果敌人死亡，则销毁敌人
                if (zombieHp.GetHp() <= 0)
                {
                    zombieHp.Die();
                }
            }
        }
    }
    private void ApplyKnockback(GameObject target, Vector2 direction)
    {
        Rigidbody2D rb = target.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            StartCoroutine(KnockbackCoroutine(rb, direction));
        }
    }

    /// <summary>
    /// Zeroes the body's velocity and applies an impulse of knockbackForce along the direction.
    /// After knockbackDuration it restores the saved velocity, unless the body has become
    /// kinematic.
    /// </summary>
    private IEnumerator KnockbackCoroutine(Rigidbody2D rb, Vector2 direction)
    {
        Vector2 originalVelocity = rb.velocity;

        // 暂时清除当前的速度
        rb.velocity = Vector2.zero;
        rb.AddForce(direction * knockbackForce, ForceMode2D.Impulse);

        // The coroutine runs on this component, so it stops without restoring the velocity if this
        // object is destroyed or deactivated during the wait.
        yield return new WaitForSeconds(knockbackDuration);

        if (!rb.isKinematic)
        {
            rb.velocity = originalVelocity;
        }
    }
}
