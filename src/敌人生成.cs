/*
 * Spawns waves of zombies from per-row counts. Awake sums the zombies of all waves. A coroutine
 * from Start waits startDelay, then for each wave clones each EnemyData's prefab counts[i] times
 * at spawnPoints[i], spawnInterval apart. It then holds until ZombieDieCurrent reaches the wave's
 * total; ZombieDieCurrent is only reset here, so whatever counts deaths must raise it for the next
 * wave to start.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EnemyData
{
    public GameObject prefab;
    /// <summary>
    /// counts[i] belongs to spawnPoints[i], so counts must be no longer than spawnPoints.
    /// </summary>
    public int[] counts; // 每个生成点的僵尸数量
}

[System.Serializable]
public class WaveData
{
    public EnemyData[] enemies;
}

/// <summary>
/// Spawns the waves in turn at their spawn points; the next wave starts once the current one is all
/// dead.
/// </summary>
public class 敌人生成 : MonoBehaviour
{
    public static 敌人生成 Instance;

    public WaveData[] waveDatas;
    public Transform[] spawnPoints;
    public float startDelay = 20f;
    public float spawnInterval = 2f;

    /// <summary>
    /// -1 until the first wave starts.
    /// </summary>
    public int waveIndex = -1;
    public int maxWaveIndex;
    public int totalZombies;
    public int totalZombiesInWave;

    public int ZombieCurrent;     // 已生成的僵尸数量
    public int ZombieDieNumber;   // 死亡总数
    public int ZombieDieCurrent;  // 本波死亡数量

    void Awake()
    {
        Instance = this;
        // waveDatas must be set before Awake runs. Level.Spawner sets it right after AddComponent,
        // before the next frame wakes the component.
        for (int i = 0; i < waveDatas.Length; i++)
        {
            totalZombies += CountWave(waveDatas[i]);
        }
        maxWaveIndex = waveDatas.Length - 1;
    }

    void Start()
    {
        StartCoroutine(SpawnWaves());
    }

    int CountWave(WaveData wave)
    {
        int count = 0;
        foreach (var enemyData in wave.enemies)
        {
            for (int i = 0; i < enemyData.counts.Length; i++)
            {
                count += enemyData.counts[i];
            }
        }
        return count;
    }

    IEnumerator SpawnWaves()
    {
        yield return new WaitForSeconds(startDelay);

        for (int wave = 0; wave < waveDatas.Length; wave++)
        {
            waveIndex = wave;
            totalZombiesInWave = CountWave(waveDatas[wave]);
            ZombieDieCurrent = 0;

            foreach (var enemyData in waveDatas[wave].enemies)
            {
                for (int i = 0; i < enemyData.counts.Length; i++)
                {
                    for (int n = 0; n < enemyData.counts[i]; n++)
                    {
                        Instantiate(enemyData.prefab, spawnPoints[i].position, Quaternion.identity);
                        ZombieCurrent++;
                        // The wait follows every spawn, the last included. A wave of 0, 1, 1, 1, 0
                        // clones in rows 1 to 3 at 0, 2 and 4 s, and leaves its spawning loop at 6
                        // s.
                        yield return new WaitForSeconds(spawnInterval);
                    }
                }
            }

            // 本波全部死亡后开始下一波
            while (ZombieDieCurrent < totalZombiesInWave)
            {
                yield return null;
            }
        }
    }
}
