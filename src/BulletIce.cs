/*
 * Ice projectile: on entering a Zombies-tagged trigger it slows, flashes and damages the target
 * through HPcontrol, spawns 粒子 and destroys itself. If the hit leaves HP at 500 or less, it kills
 * the target at once without its head. It then places a 冰雕 object at the target's 生成灰 child, or at
 * the target itself, with a sorting order one below the target's SortingGroup.
 */
using UnityEngine;

public class BulletIce : MonoBehaviour
{
    public float bulletDamage;
    public GameObject 粒子;
    public GameObject 冰雕;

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
    
            // The threshold is 500, not 0, so a zombie at 450 HP after this hit is frozen and
            // killed anyway.
            if(collision.GetComponent<HPcontrol>().GetHp() <= 500)
            {
                collision.GetComponent<HPcontrol>().hasHead = false;
                collision.GetComponent<HPcontrol>().dieTime = 0;
                collision.GetComponent<HPcontrol>().Die();
                
                var childTransform = collision.transform.Find("生成灰");
                Vector3 targetPosition = collision.transform.position;
                
                if (childTransform != null)
                {
                    targetPosition = childTransform.position;
                }
                GameObject iceStatue = Instantiate(冰雕, targetPosition, Quaternion.identity);
            
                if (iceStatue.GetComponent<SpriteRenderer>() != null)
                {
                    var sortingGroup = collision.gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>();
                    
                    if (sortingGroup != null)
                    {
                        // One below the zombie's group order, so an order of 5 gives 4 and the
                        // statue draws behind it.
                        iceStatue.GetComponent<SpriteRenderer>().sortingOrder = sortingGroup.sortingOrder - 1;
                    }
                }
            }
            Instantiate(粒子, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
