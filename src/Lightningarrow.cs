/*
 * A projectile that latches onto one assigned zombie and damages it over time. SetTarget must be
 * called first. Any trigger that is not that exact transform is ignored, and a null target makes
 * Update destroy the arrow. On contact it stops physics, parents itself to the zombie, shows the
 * electric effect and starts a coroutine that deals damage every tickInterval seconds until the HP
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lightningarrow : MonoBehaviour
{
    public GameObject electricEffect; // 电流特效的父物体（包含Particle System）
    public float damagePerTick = 20f; // 每次伤害
    public float tickInterval = 0.2f; // 伤害间隔（秒）
    private Transform attachedTarget; // 当前跟随的目标
    private bool isAttached;
    private Rigidbody2D rb;
    private Collider2D col;
    private Transform targetTransform; // 存储目标的 Transform
    private Vector3 targetPosition;    // 存储目标的位置
    public void SetTarget(Transform newTargetTransform, Vector3 newTargetPosition)
    {
        targetTransform = newTargetTransform;
        targetPosition = newTargetPosition;
    }

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();

        // 初始化时隐藏电流特效
        if (electricEffect != null)
        {
            electricEffect.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // 如果已经吸附目标，直接返回
        if (isAttached)
        {
            return;
        }
        // Only the transform given through SetTarget counts, so passing through other zombies does
        // nothing.
        if (collision.transform != targetTransform)
        {
            return;
        }
        // 检测是否为 Zombies 标签的物体
        if (collision.CompareTag("Zombies"))
        {
                AttachToTarget(collision.transform);
        }

    }

    void AttachToTarget(Transform target)
    {
        isAttached = true; // 锁定吸附状态
        attachedTarget = target; // 记录当前跟随的目标

        // 禁用物理和碰撞体（但保留Transform更新）
        if (rb != null) rb.simulated = false;
        if (col != null) col.enabled = false;

        // 将挂载次物体设为敌人子物体
        this.transform.SetParent(attachedTarget);

        // 激活电流特效
        if (electricEffect != null)
        {
            electricEffect.SetActive(true);
        }

        // 启动持续伤害协程
        StartCoroutine(ApplyContinuousDamage());
    }

    /// <summary>
    /// Passes damagePerTick to AddHp once per tick; at the defaults of 20 every 0.2 seconds that is
    /// five calls per second. The loop ends when HP is at or below zero after a tick. It ends at
    /// once if the target has no HPcontrol or no HP left. In every case the arrow then destroys
    /// itself.
    /// </summary>
    IEnumerator ApplyContinuousDamage()
    {
        HPcontrol enemyHP = attachedTarget.GetComponent<HPcontrol>();

        while (enemyHP != null && enemyHP.GetHp() > 0)
        {
            // 执行伤害触发逻辑
            enemyHP.Highlight();
            enemyHP.AddHp(damagePerTick);

            if (enemyHP.GetHp() <= 0)
            {
                enemyHP.Die();
                break;
            }

            yield return new WaitForSeconds(tickInterval);
        }

        // 敌人死亡或目标丢失时销毁特效物体(因为挂到了敌人子物体上)
        Destroy(gameObject);
    }

    void Update()
    {
        // 如果仍有目标且目标活跃，保持跟随（通过Transform.SetParent自动实现）
        // 如果目标丢失或非活动状态，销毁特效物体
        if(isAttached == true)
        {
            // An inactive target also counts as lost, since activeSelf is checked as well as null.
            if (attachedTarget == null || !attachedTarget.gameObject.activeSelf)
            { Destroy(gameObject); }
        }
        // This runs whether or not the arrow is attached, so losing the SetTarget transform
        // destroys it even in flight.
        if (targetTransform == null) Destroy(gameObject);
        
    }
}
