/*
 * Projectile aimed at plants: it reacts only to triggers tagged Plant, changes their HP through
 * HPcontrol, calls Die once HP is zero or less, then destroys itself without any effect.
 */
using UnityEngine;

public class BulletZombie : MonoBehaviour
{
    public float bulletDamage;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Plant")
        {
            // Disable the bullet collider and apply damage to the Plant
            GetComponent<Collider2D>().enabled = false;
            collision.GetComponent<HPcontrol>().Highlight();
            collision.GetComponent<HPcontrol>().AddHp(bulletDamage);

            if (collision.GetComponent<HPcontrol>().GetHp() <= 0)
            {
                collision.GetComponent<HPcontrol>().Die();
            }

            Destroy(gameObject);
        }
    }
}
