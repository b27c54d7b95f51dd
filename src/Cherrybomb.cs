/*
 * Area blast started by Activate. After half a second it hits every non-box collider tagged
 * Zombies within 1.5 units through HPcontrol, marking any left at zero HP or less as charred
 * before Die. It then spawns 粒子, launches two 子弹 copies in random directions and destroys itself.
 * MoveTargetSmoothly is a separate coroutine that lerps a transform to a point over a duration.
 */
using System.Collections;
using UnityEngine;

public class Cherrybomb : MonoBehaviour
{
    public GameObject 粒子;
    public bool boom = true;
    public GameObject 子弹; // 子弹预制体
    public bool isPreviewObject = false; // 是否为预览对象

    void Start()
    {
    }

    public void Activate()
    {
        StartCoroutine(Boom());
    }

    IEnumerator Boom()
    {
        yield return new WaitForSeconds(0.5f); // 等待0.5秒

        // 找到樱桃炸弹周围1.5米的所有碰撞体
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 1.5f);
        // Zombies hit this way are each handled once per collider they own, so one with two circle
        // colliders in range takes the hit twice.
        foreach (Collider2D col in colliders)
        {
            // 忽略盒子碰撞体
            if (!(col is BoxCollider2D) && col.gameObject.CompareTag("Zombies"))
            {
                // 对带有僵尸标签的对象造成伤害，死亡时烧焦
                HPcontrol hpControl = col.GetComponent<HPcontrol>();
                
                hpControl.Highlight();
                hpControl.AddHp(1800);
                
                if (hpControl.GetHp() <= 0)
                {
                    // Only targets brought to zero or below are marked; survivors just flash.
                    hpControl.isCharred = true;
                    hpControl.Die();
                }
            }
        }

        Instantiate(粒子, transform.position, Quaternion.identity); // 生成爆炸粒子的动态生成

        for (int i = 0; i < 2; i++)
        {
            // 实例化子弹
            GameObject bullet = Instantiate(子弹, transform.position, Quaternion.identity);

            // 子弹发射方向
            Vector2 direction = Random.insideUnitCircle.normalized;

            // A zero vector from insideUnitCircle normalizes to zero, so that bullet would get no
            // push.
            bullet.GetComponent<Rigidbody2D>().AddForce(direction * 500f);
        }
        
        Destroy(gameObject);
    }

    IEnumerator MoveTargetSmoothly(Transform targetTransform, Vector2 targetPosition, float duration)
    {
        float elapsedTime = 0;
        Vector2 initialPosition = targetTransform.position;

        while (elapsedTime < duration)
        {
            // t is elapsed over duration, so 0.25 s into a 1 s move puts the target a quarter of
            // the way.
            targetTransform.position = Vector2.Lerp(initialPosition, targetPosition, (elapsedTime / duration));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        Debug.Log(456);
        // The loop exits before t reaches 1, so the end point is set exactly here.
        targetTransform.position = targetPosition;
    }

    void Update()
    {
    }
}
