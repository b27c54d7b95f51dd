/*
 * On each enable, fires one projectile from the shoot point: zidan2 with about a 15% chance,
 * otherwise zidan. Either one is drawn 50 sorting orders above sprite. If it has a Rigidbody2D, it
 * moves right at 3.5 units per second.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SnowAttack : MonoBehaviour
{
    public GameObject zidan;
    public GameObject zidan2;
    public GameObject shoot;
    public SpriteRenderer sprite;
    // 在OnEnable中初始化刚体速度
    private void OnEnable()
    {
        // 根据15%的概率选择使用哪个子弹
        if (Random.Range(0f, 1f) <= 0.15f)
        {
            // 生成zidan2
            GameObject attackInstance2 = Instantiate(zidan2, shoot.transform.position, Quaternion.identity);
            // The spawned prefab must carry a SpriteRenderer; only the Rigidbody2D is checked for
            // null.
            SpriteRenderer attackSprite2 = attackInstance2.GetComponent<SpriteRenderer>();
            attackSprite2.sortingOrder = sprite.sortingOrder + 50;

            Rigidbody2D rb2 = attackInstance2.GetComponent<Rigidbody2D>();
            if (rb2 != null)
            {
                rb2.velocity = new Vector2(3.5f, 0);
            }
        }
        else
        {
            // 生成zidan
            GameObject attackInstance = Instantiate(zidan, shoot.transform.position, Quaternion.identity);
            SpriteRenderer attackSprite = attackInstance.GetComponent<SpriteRenderer>();
            attackSprite.sortingOrder = sprite.sortingOrder + 50;

            Rigidbody2D rb = attackInstance.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.velocity = new Vector2(3.5f, 0);
            }
        }
    }
}
