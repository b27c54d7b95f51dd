/*
 * The mine waits armTime seconds from Start, then reacts to the first zombie in its trigger. It
 * disarms, hurts every non-box zombie collider within radius by damage, chars and kills each one
 * brought to zero HP or below, clones its effect and destroys itself.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Arms armTime seconds after it starts; the first zombie then in its trigger sets it off, hurting
/// every zombie within radius.
/// </summary>
public class Potatomine : MonoBehaviour
{
    public float armTime = 15f;
    public float radius = 0.5f;
    public float damage = 1800f;
    public GameObject 粒子;
    private bool armed;

    void Start()
    {
        StartCoroutine(Arm());
    }

    IEnumerator Arm()
    {
        yield return new WaitForSeconds(armTime);
        armed = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!armed || !collision.CompareTag("Zombies"))
        {
            return;
        }
        // Cleared first, so further trigger calls before the end-of-frame destroy do nothing.
        armed = false;

        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, radius);
        foreach (Collider2D col in colliders)
        {
            // 忽略盒子碰撞体
            if (!(col is BoxCollider2D) && col.CompareTag("Zombies"))
            {
                HPcontrol hpControl = col.GetComponent<HPcontrol>();
                hpControl.Highlight();
                hpControl.AddHp(damage);
                if (hpControl.GetHp() <= 0)
                {
                    hpControl.isCharred = true;
                    hpControl.Die();
                }
            }
        }

        Instantiate(粒子, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
