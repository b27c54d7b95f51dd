/*
 * Moves the projectile straight toward a fixed point set by Initialize. On coming within 0.1
 * units, it spawns the main effect, damages zombies inside the main radius and hides its sprite.
 * After 0.75 seconds it repeats the blast at up to four secondary points, using the secondary
 * effect, radius and damage.
 */
using System.Collections;
using UnityEngine;

public class TrackingProjectile : MonoBehaviour
{
    private Vector3 targetPosition;
    private float speed;

    private GameObject explosionEffect;//爆炸特效
    public GameObject explosionEffect2;//爆炸后的特效
    public Transform[] secondaryExplosionPoints;//爆炸的位置（4个，分为左上 左下 右上 右下）
    public SpriteRenderer Renderer;

    private float mainExplosionRadius;//对象周围爆炸半径
    private float secondaryExplosionRadius;//对几个位置爆炸的半径
    private int mainExplosionDamage;//爆炸的主要伤害

    private int secondaryExplosionDamage;//爆炸后的次要伤害

    private bool boom = false;

    /// <summary>
    /// Call this before the first Update; until then speed is 0, so the projectile does not move.
    /// </summary>
    public void Initialize(Vector3 target, float spd, GameObject effect, float mainRadius, float secondaryRadius, int mainDmg, int secondaryDmg)
    {
        targetPosition = target;
        speed = spd;
        explosionEffect = effect;
        mainExplosionRadius = mainRadius;
        secondaryExplosionRadius = secondaryRadius;
        mainExplosionDamage = mainDmg;
        secondaryExplosionDamage = secondaryDmg;
    }

    private void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);

        // The boom flag limits the explosion to one time while the object lingers at the target
        // for its last second.
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f && !boom)
        {
            boom = true;
            Explode();
            // The one second delay outlasts the 0.75 second wait in Boom, so the secondary blasts
            // still happen before the object is destroyed.
            Destroy(gameObject, 1f); // Ensure main projectile is destroyed after explosion
        }
    }

    private void Explode()
    {
        Instantiate(explosionEffect, transform.position, Quaternion.identity);
        ApplyExplosionDamage(transform.position, mainExplosionRadius, mainExplosionDamage);

        StartCoroutine(Boom());
    }
    private IEnumerator Boom()//爆炸的特效
    {
        Renderer.enabled = false;
        yield return new WaitForSeconds(0.75f);
        if (secondaryExplosionPoints != null && secondaryExplosionPoints.Length > 0)
        {
            for (int i = 0; i < secondaryExplosionPoints.Length; i++)
            {
                // Only the first four points are used; further entries are skipped.
                if (i < 4)
                {
                    Vector3 secondaryExplosionPosition = secondaryExplosionPoints[i].position;
                    Instantiate(explosionEffect2, secondaryExplosionPosition, Quaternion.identity);
                    ApplyExplosionDamage(secondaryExplosionPosition, secondaryExplosionRadius, secondaryExplosionDamage);
                }
            }
        }
    }
    private void ApplyExplosionDamage(Vector3 position, float radius, int damage)//d对象爆炸后的伤害
    {
        //Overlap碰撞方法
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, radius);
        // Only non-box colliders tagged Zombies are hit; a zombie whose health ends at zero or
        // below is marked isCharred before Die is called.
        foreach (Collider2D collider in colliders)
        {
            //判断触碰到对象的种类
            if (!(collider is BoxCollider2D) && collider.CompareTag("Zombies"))
            {
                HPcontrol zombieHp = collider.GetComponent<HPcontrol>();
                //如果为僵尸对象
                if (zombieHp != null)
                {
                    zombieHp.Highlight();
                    zombieHp.AddHp(damage);
                    if (zombieHp.GetHp() <= 0)
                    {
                        zombieHp.isCharred = true;
                        zombieHp.Die();
                    }
                }
            }
        }
    }
}
