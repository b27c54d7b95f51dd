/*
 * Projectile that damages the first Zombies-tagged trigger it enters through HPcontrol, calls Die
 * when HP is zero or less, spawns 粒子 if it is set, and then destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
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
            // Turned off first so another overlap before the deferred Destroy takes effect cannot
            // hit a second time.
            GetComponent<Collider2D>().enabled = false;

            collision.GetComponent<HPcontrol>().Highlight();
            collision.GetComponent<HPcontrol>().AddHp(bulletDamage);

            if ( collision.GetComponent<HPcontrol>().GetHp() <= 0)
            {
                collision.GetComponent<HPcontrol>().Die();
            }

            if (粒子 != null)
            {
                Instantiate(粒子, transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }

    void Update()
    {

    }
}
