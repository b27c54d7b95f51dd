/*
 * Produces sun objects on a timer. After a 5 second delay it loops forever: it brightens the
 * renderer's material and spawns one of flowersunPrefabs chosen by weighted chance. It holds the
 * glow for 0.5 seconds, restores the saved color and then waits productionInterval. A full cycle
 * takes 0.5 + productionInterval seconds, 24.5 by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sunflower : MonoBehaviour
{
    public float productionInterval = 24f; // 生成时间（秒）
    public GameObject[] flowersunPrefabs; // 子物体预物
    /// <summary>
    /// The weights sum to 1 and are matched to flowersunPrefabs by position, so that array needs at
    /// least five entries.
    /// </summary>
    private readonly float[] probabilities = { 0.2f, 0.45f, 0.2f, 0.1f, 0.05f }; // 自定义概率
    public SpriteRenderer renderer;
    private Color originalColor; // 保存初始材质颜色

    void Start()
    {
        // 保存子物体的初始材质颜色
        
        originalColor = renderer.material.color;


        // 启动协程，等待 5 秒后开始生成
        StartCoroutine(InitialCooldown());
    }

    IEnumerator InitialCooldown()
    {
        // 等待 5 秒
        yield return new WaitForSeconds(5f);

        // 开启周期性生成阳光的协程
        StartCoroutine(CreateSun());
    }

    IEnumerator CreateSun()
    {
        while (true)
        {
            // 提高亮度
            renderer.material.color = new Color(1.5f, 1.5f, 1.5f, 1.5f);

            // 按自定义概率抽取预制物体
            int prefabIndex = GetRandomPrefabIndex();
            Instantiate(flowersunPrefabs[prefabIndex], transform.position, Quaternion.identity);

            // 亮度维持 0.5 秒
            yield return new WaitForSeconds(0.5f);

            // 恢复子物体的初始材质颜色
            renderer.material.color = originalColor;

            yield return new WaitForSeconds(productionInterval);
        }
    }

    // 按概率抽取物体的索引
    int GetRandomPrefabIndex()
    {
        // Walks a running total. Example: 0.7 passes 0.2 and 0.65 and stops at 0.85, returning
        // index 2. Random.value can be 1, which the float sum may never exceed, so the fallback
        // returns 0.
        float randomValue = Random.value; // 生成 0 到 1 之间的随机数
        float cumulativeProbability = 0f;

        for (int i = 0; i < probabilities.Length; i++)
        {
            cumulativeProbability += probabilities[i];
            if (randomValue < cumulativeProbability)
            {
                return i; // 返回对应的索引
            }
        }

        // 如果出现概率不足的情况，返回第一个索引
        return 0;
    }
}
