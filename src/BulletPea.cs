/*
 * Projectile that damages the first Zombies-tagged trigger it enters through HPcontrol and calls
 * Die at zero HP or less. It then spawns 粒子 and bursts into eight bulletPrefab copies scattered in
 * random directions before destroying itself.
 */
using UnityEngine;

public class BulletPea : MonoBehaviour
{
    public float bulletDamage;
    public GameObject 粒子;
    public GameObject bulletPrefab; 

    void Start()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Zombies")
        {
            GetComponent<Collider2D>().enabled = false;

            collision.GetComponent<HPcontrol>().Highlight();
            collision.GetComponent<HPcontrol>().AddHp(bulletDamage);

            if (collision.GetComponent<HPcontrol>().GetHp() <= 0)
            {
                collision.GetComponent<HPcontrol>().Die();
            }
            Instantiate(粒子, transform.position, Quaternion.identity);
            
            for (int i = 0; i < 8; i++)
            {
                GameObject mini = Instantiate(bulletPrefab, transform.position, Quaternion.identity);

                float angle = Random.Range(0f, 360f);
                // A random angle in degrees becomes a unit vector. For example, 90 gives (0, 1).
                Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));

                // Unit direction times 5, so every copy starts at speed 5 whatever its angle.
                mini.GetComponent<Rigidbody2D>().velocity = direction * 5f;
            }
            Destroy(gameObject);
        }
    }
}
