/*
 * A bullet bound to one target through SetTarget that deals splash damage when it hits that
 * target. On touching that exact zombie, it finds colliders within 0.75 units of the zombie's
 * bounds center. It applies bulletDamage through AddHp to those with an HPcontrol and marks any at
 * zero HP as charred before Die. It then spawns the particle object and destroys itself. Update
 * destroys it early if the target is gone.
 */
using UnityEngine;
public class Peascodbullet : MonoBehaviour
{
    public float bulletDamage;
    public GameObject 粒子;
    private Transform targetTransform;
    private Vector3 targetPosition;
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Zombies")
        {
            // 检查当前碰撞的目标是否为指定的目标
            if (collision.transform != targetTransform)
            {
                return; // 如果不是目标，直接退出
            }
            // 获取触发器的边界
            Collider2D targetCollider = collision.GetComponent<Collider2D>();
            Bounds bounds = targetCollider.bounds;

            // 获取边界内的所有 Collider2D
            Collider2D[] boundCollider = Physics2D.OverlapCircleAll(bounds.center, 0.75f);

            foreach (Collider2D collider in boundCollider)
            {
                // Box colliders are skipped, so only objects reached through another collider type
                // take splash damage.
                if (!(collider is BoxCollider2D))
                {
                    if (collider.GetComponent<HPcontrol>() != null)
                    {
                        HPcontrol enemyHP = collider.GetComponent<HPcontrol>();
                        enemyHP.Highlight();
                        enemyHP.AddHp(bulletDamage);
                        if (enemyHP.GetHp() <= 0)
                        {
                            enemyHP.isCharred = true;
                            enemyHP.Die();
                        }
                    }

                }
                
            }
            Instantiate(粒子, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
    private void Update()
    {
        if (targetTransform == null) Destroy(gameObject);
    }
    public void SetTarget(Transform newTargetTransform, Vector3 newTargetPosition)
    {
        targetTransform = newTargetTransform;
        targetPosition = newTargetPosition;
    }

}
