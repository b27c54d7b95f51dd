/*
 * Damages Plant-tagged colliders that stay inside this trigger. Each one gets its own timer in
 * targetTimers. Every damageInterval of accumulated time, 100 is passed to the plant's
 * HPcontrol.AddHp, the plant is highlighted, and Die is called at zero or below. Entry adds a
 * timer and exit removes it; FixedUpdate also prunes keys whose collider was destroyed or
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class 喷火 : MonoBehaviour
{
    public float damageInterval = 0.5f; // 每秒伤害的间隔时间

    private Dictionary<Collider2D, float> targetTimers = new Dictionary<Collider2D, float>(); // 用于存储每个目标的计时器

    // 触发停留时执行的方法
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Plant")) // 检查碰撞对象的标签是否为"Plant"
        {
            if (!targetTimers.ContainsKey(other)) // 检查计时器集合中是否已经包含该目标
            {
                targetTimers.Add(other, 0f); // 如果不包含，则添加一个初始计时器为0
            }

            // The timer grows by the fixed step on each stay callback. For example, with
            // damageInterval 0.5 and a 0.02 step, a plant is hit on the 25th callback and the
            // timer restarts at 0.
            targetTimers[other] += Time.fixedDeltaTime; // 增加计时器的时间

            if (targetTimers[other] >= damageInterval) // 如果持续时间高于目标间隔时间
            {
                HPcontrol plantHp = other.GetComponent<HPcontrol>();

                if (plantHp != null)
                {
                    plantHp.AddHp(100);
                    plantHp.Highlight();
                    if (plantHp.GetHp() <= 0)
                    {
                        plantHp.Die();
                    }
                }

                targetTimers[other] = 0f; // 重置计时器
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Plant")) // 检查碰撞对象的标签是否为"Plant"
        {
            if (!targetTimers.ContainsKey(other)) // 检查计时器集合中是否已经包含该目标
            {
                targetTimers.Add(other, 0f); // 如果不包含，则添加一个初始计时器为0
            }
        }
    }

    // 触发退出时执行的方法
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Plant") && targetTimers.ContainsKey(other)) // 检查碰撞退出的物体标签并且该目标存在于计时器集合中
        {
            targetTimers.Remove(other); // 移除计时器集合中的目标
        }
    }
    void FixedUpdate()
    {
        // 创建临时列表存储需要移除的目标
        List<Collider2D> targetsToRemove = new List<Collider2D>();

        // Keys to drop are gathered first, because removing from a Dictionary while enumerating
        // its Keys throws.
        foreach (Collider2D target in targetTimers.Keys)
        {
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                targetsToRemove.Add(target); // 加入需要移除的目标列表中
            }
        }

        // 从计时器集合中移除已销毁或未激活的目标
        foreach (Collider2D target in targetsToRemove)
        {
            targetTimers.Remove(target);
           
        }
    }


       
}
