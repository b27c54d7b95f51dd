/*
 * Each time the component is enabled, spawns one zidan at the shoot point. If the bullet has a
 * Rigidbody2D, it moves right at speed units per second.
 */
using UnityEngine;
public class NutAtk : MonoBehaviour
{
    public GameObject zidan;
    public GameObject shoot;
    public float speed;
    // 在OnEnable中初始化刚体速度
    void OnEnable()
    {
        // 生成一个新的子弹实例
        GameObject bullet = Instantiate(zidan, shoot.transform.position, Quaternion.identity);
        Rigidbody2D rb = bullet.GetComponent<Rigidbody2D>();

        if (rb != null)
        {
            rb.velocity = new Vector2(speed, 0);
        }
    }
}
