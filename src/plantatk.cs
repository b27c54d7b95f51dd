/*
 * Each time the component is enabled, spawns one zidan at the shoot point and draws it 50 sorting
 * orders above sprite. When the bullet has a Rigidbody2D, its velocity is set to speed along x.
 */
using UnityEngine;

public class plantatk : MonoBehaviour
{
    public GameObject zidan;
    public GameObject shoot;
    public float speed;
    public SpriteRenderer sprite;
    // 在OnEnable中初始化刚体速度
    private void OnEnable()
    {
        GameObject attackInstance = Instantiate(zidan, shoot.transform.position, Quaternion.identity);

        // The bullet prefab must have a SpriteRenderer; only the Rigidbody2D is checked for null.
        SpriteRenderer attackSprite = attackInstance.GetComponent<SpriteRenderer>();
        attackSprite.sortingOrder = sprite.sortingOrder + 50;

        // 获取子弹的Rigidbody2D组件
        Rigidbody2D rb = attackInstance.GetComponent<Rigidbody2D>();

        // 设置子弹的速度
        if (rb != null)
        {
            rb.velocity = new Vector2(speed, 0);
        }
    }
}
