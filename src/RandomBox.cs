/*
 * A container that, when Generate runs, shows the lizi effect at place and spawns one random entry
 * of prefabs. The spawn goes at the center of the first Collider2D found on this object or its
 * parents, and is re-parented to this object's parent. Sorting order comes from the parent's
 * Square 层数. die destroys the box. Neither method is called from within this class.
 */
using UnityEngine;

public class RandomBox : MonoBehaviour
{
    public GameObject[] prefabs; // 要生成的不同预制体
    public GameObject lizi;
    public GameObject place;

    void die()
    {
        Destroy(gameObject);
    }
    void Generate()
    {
        // 从 prefabs 数组中随机选择一个预制体
        Instantiate(lizi,place.transform.position,Quaternion.identity);
        // The integer overload excludes the upper bound, so any index from 0 to Length − 1 is
        // possible. An empty array makes the lookup throw.
        int randomIndex = Random.Range(0, prefabs.Length); // 随机选择一个预制体
        GameObject prefabToSpawn = prefabs[randomIndex];

        // 获取当前瓶子的碰撞体
        Vector3 colliderCenter = GetComponentInParent<Collider2D>().bounds.center;

        // 在碰撞体内生成预制体
        GameObject spawnedObject = Instantiate(prefabToSpawn, colliderCenter, Quaternion.identity);

        // 将生成的预制体设置为父物体的子物体
        spawnedObject.transform.SetParent(transform.parent); // 设置为父物体的子物体

        // 确保生成的预制体的排序层次与父物体一致
        Square square = transform.parent.GetComponent<Square>();

        SpriteRenderer spriteRenderer = spawnedObject.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            // 根据所在区域的层数设置排序层次
            spriteRenderer.sortingOrder = square.层数;
        }
        // GetComponentsInChildren includes the root's own renderer, so the root also ends at 层数 −
        // 1. For example, 层数 5 gives 4 for every renderer.
        SpriteRenderer[] spriteRenderers = spawnedObject.GetComponentsInChildren<SpriteRenderer>();
        if (spriteRenderers != null)
        {
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                renderer.sortingOrder = square.层数-1;
            }
        }

    }
}
