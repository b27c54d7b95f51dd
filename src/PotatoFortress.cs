/*
 * A plant that periodically spawns a prefab on a random free nearby ground square, and explodes
 * when its own HP runs out. Start caches the HPcontrol and starts a spawning coroutine. Every
 * detectionInterval seconds, that coroutine collects Ground-tagged colliders within
 * detectionRadius whose Square is not marked 占有 and picks one at random. It spawns prefab there as
 * the square's child and copies the square's 层数 into the sprite's sorting order. Update watches
 * Hp, and at zero or below it spawns the particle object, passes 1000 to AddHp on zombies within
 * 0.55 units, calls Die on those left at zero HP and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PotatoFortress : MonoBehaviour
{
    public GameObject prefab; // 要随机生成的预制体
    public float detectionRadius = 1f; // 探测范围
    public float detectionInterval = 5f; // 探测周期（5秒）
    public GameObject 粒子;
    public HPcontrol hpcontrol;

    void Start()
    {
        hpcontrol = GetComponent<HPcontrol>();
        StartCoroutine(SpawnPrefab());
    }
    private void Update()
    {
        // The object is destroyed inside this block, so the explosion happens once.
        if (hpcontrol.Hp <= 0)
        {
            Instantiate(粒子, transform.position, Quaternion.identity);
            // 使用 Physics2D.OverlapCircleAll 检测范围内的物体
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, 0.55f);
            foreach (var collider in colliders)
            {
                // 检查检测到的物体是否为僵尸
                if (collider.gameObject.CompareTag("Zombies"))
                {
                    // Every Zombies-tagged collider in range needs an HPcontrol on the same
                    // object, or the next line throws.
                    HPcontrol enemyHP = collider.GetComponent<HPcontrol>();
                    enemyHP.Highlight();
                    enemyHP.AddHp(1000);
                    if (enemyHP.GetHp() <= 0)
                    {

                        enemyHP.Die();
                    }
                }
            }

            Destroy(gameObject);
        }
    }
    IEnumerator SpawnPrefab()
    {
        // Loops until the object is destroyed, which also ends the coroutine. The first spawn
        // comes after one full interval, 5 seconds by default.
        while (true)
        {
            // 等待探测周期
            yield return new WaitForSeconds(detectionInterval);

            // 随机探测范围内的区域
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, detectionRadius);

            // 保存符合条件的对象
            List<Collider2D> validColliders = new List<Collider2D>();
            foreach (var collider in colliders)
            {
                // 检测是否是地面并且不被占有
                if (collider.CompareTag("Ground"))
                {
                    Square square = collider.GetComponent<Square>();
                    if (square != null && !square.占有)
                    {
                        validColliders.Add(collider); // 将符合条件的对象添加到列表中
                    }
                }
                
            }

            // 如果找到符合条件的对象，随机生成一个预制体
            if (validColliders.Count > 0)
            {
                // 随机选择一个区域
                Collider2D randomCollider = validColliders[Random.Range(0, validColliders.Count)];

                // 获取该区域的 Square 组件
                Square square = randomCollider.GetComponent<Square>();
                // This repeats the 占有 check made while collecting, within the same frame.
                if (square != null)
                {
                    // 再次确认该区域是否占有
                    if (!square.占有)
                    {
                        // 在随机区域内生成一个预制体
                        GameObject newPrefab = Instantiate(prefab, randomCollider.transform.position, Quaternion.identity);

                        // 将预制体设置为该区域的子物体
                        newPrefab.transform.SetParent(square.transform);

                        // 获取预制体的 SpriteRenderer
                        SpriteRenderer spriteRenderer = newPrefab.GetComponent<SpriteRenderer>();
                        if (spriteRenderer != null)
                        {
                            // 根据所在区域的层数设置排序层次
                            spriteRenderer.sortingOrder = square.层数;
                        }
                    }
                }
            }
        }
    }
}
