/*
 * When a Bullet-tagged collider enters the trigger, flips the horizontal part of its Rigidbody2D
 * velocity and scales the whole velocity by bounceMultiplier. It then passes 20 to this object's
 * HPcontrol.AddHp, highlights it, and calls Die once health is zero or below.
 */
using UnityEngine;

public class 反弹坚果 : MonoBehaviour
{
    public float bounceMultiplier = 1.0f; // 反弹力度的倍数（普通坚果）

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Bullet")) // 检查碰撞的物体是否是子弹
        {
            Rigidbody2D bullet = collision.GetComponent<Rigidbody2D>(); // 获取子弹的刚体组件
            if (bullet != null)
            {
                Vector2 currentVelocity = bullet.velocity; // 获取子弹当前速度
                Vector2 newVelocity = new Vector2(-currentVelocity.x, currentVelocity.y) * bounceMultiplier; // 改变速度向量长度以增加反弹力度
                bullet.velocity = newVelocity; // 反向速度
            }
            GetComponent<HPcontrol>().AddHp(20);
            GetComponent<HPcontrol>().Highlight();
            if (GetComponent<HPcontrol>().GetHp() <= 0)
            {

                GetComponent<HPcontrol>().Die();
            }
        }
    }
}
