/*
 * Snow projectile: on entering a Zombies-tagged trigger it disables its collider, slows, flashes
 * and damages the target through HPcontrol, calls Die at zero HP or less, spawns 粒子 and destroys
 * itself.
 */
using UnityEngine;

public class BulletSnow : MonoBehaviour
{
    public float bulletDamage;
    public GameObject 粒子;

    void Start()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Zombies")
        {
            GetComponent<Collider2D>().enabled = false;

            collision.GetComponent<HPcontrol>().Slow();

            collision.GetComponent<HPcontrol>().Highlight();
            collision.GetComponent<HPcontrol>().AddHp(bulletDamage);

            if (collision.GetComponent<HPcontrol>().GetHp() <= 0)
            {
                collision.GetComponent<HPcontrol>().Die();
            }
            Instantiate(粒子, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
