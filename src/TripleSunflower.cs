/*
 * After a 5 second delay, spawns flowersunPrefab at the first three sunplace points each cycle,
 * and flashes the sprite's material colour for half a second each time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TripleSunflower : MonoBehaviour
{
    public float productionInterval = 24f; // 生产向日葵太阳的间隔时间，默认为24秒
    public GameObject flowersunPrefab; // 向日葵太阳的预制体
    private SpriteRenderer renderer; // 植物的精灵渲染器
    private Color originalColor; // 植物原本的颜色
    public Transform[] sunplace;//生产向日葵三个位置

    void Start()
    {
        renderer = GetComponent<SpriteRenderer>(); // 获取植物的精灵渲染器组件
        originalColor = renderer.material.color; // 存储植物的原本颜色
        StartCoroutine(InitialCooldown()); // 开始初始冷却时间协程
    }

    IEnumerator InitialCooldown()
    {
        yield return new WaitForSeconds(5f); // 初始冷却时间为5秒
        StartCoroutine(createSun()); // 开始生产向日葵太阳的协程
    }

    IEnumerator createSun()
    {
        while (true) // 无限循环
        {
            // The colour is set before spawning and reverted after the 0.5 second wait.
            renderer.material.color = new Color(1.5f, 1.5f, 1.5f, 1.5f); // 设置植物闪烁颜色
            // sunplace needs at least three entries; only indices 0 to 2 are read.
            Instantiate(flowersunPrefab,sunplace[0].position, Quaternion.identity); // 生成向日葵太阳预制体
            Instantiate(flowersunPrefab, sunplace[1].position, Quaternion.identity); // 生成向日葵太阳预制体
            Instantiate(flowersunPrefab, sunplace[2].position, Quaternion.identity); // 生成向日葵太阳预制体
            yield return new WaitForSeconds(0.5f); // 等待0.5秒
            renderer.material.color = originalColor; // 恢复植物原本颜色
            // A full cycle takes productionInterval plus 0.5 seconds, which is 24.5 with the
            // default.
            yield return new WaitForSeconds(productionInterval); // 等待生产向日葵太阳的间隔时间
        }
    }
    void Update()
    {
        
    }
}
