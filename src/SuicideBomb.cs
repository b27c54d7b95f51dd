/*
 * A projectile that sticks to the first zombie it touches and blows up after a delay. On contact
 * it disables its collider, sets hasTriggered, parents itself to the zombie, zeroes its velocity
 * and starts the countdown. Explode then spawns the particle and passes explosionDamage to the
 * zombie's AddHp. If HP is at or below zero, it marks the zombie charred and calls Die, then
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuicideBomb : MonoBehaviour
{
    public float explosionDelay = 1f; // 延迟爆炸时间（秒）
    public int explosionDamage = 600; // 爆炸伤害
    public GameObject explosionParticle; // 爆炸粒子效果
    private bool hasTriggered = false; // 是否已经触发过爆炸逻辑

    private Transform targetZombie; // 被附着的僵尸的 Transform

    /// <summary>
    /// hasTriggered and the disabled collider each stop a second contact from starting another
    /// countdown.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        // 如果已经触发过爆炸，直接返回
        if (hasTriggered)
        {
            return;
        }

        // 检测是否为 Zombies 标签的物体
        if (other.CompareTag("Zombies"))
        {
            // 关闭当前挂载物体上的 Collider2D
            GetComponent<Collider2D>().enabled = false;

            // 标记为已经触发
            hasTriggered = true;

            // 记录附着的僵尸对象
            targetZombie = other.transform;

            // 将当前物体添加为被附着僵尸的子物体
            transform.SetParent(targetZombie);

            // 停止物体本身的运动
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            // 开始爆炸倒计时
            StartCoroutine(ExplosionCountdown());
        }
    }

    IEnumerator ExplosionCountdown()
    {
        // 等待延迟时间
        yield return new WaitForSeconds(explosionDelay);

        // 执行爆炸逻辑
        Explode();
    }

    void Explode()
    {
        // 生成爆炸粒子效果
        if (explosionParticle != null)
        {
            Instantiate(explosionParticle, transform.position, Quaternion.identity);
        }

        // 检测并增加僵尸的 hp
        if (targetZombie != null)
        {
            HPcontrol zombieHP = targetZombie.GetComponent<HPcontrol>();
            if (zombieHP != null)
            {
                zombieHP.Highlight();
                zombieHP.AddHp(explosionDamage); // 使用爆炸伤害
                if (zombieHP.GetHp() <= 0)
                {
                    zombieHP.isCharred = true;
                    zombieHP.Die();
                }
            }
        }

        // 销毁当前物体
        Destroy(gameObject);
    }
}
