/*
 * Drives a progress bar and its head marker from the spawn counters on 敌人生成.Instance, easing the
 * shown fill toward a target each frame. Start sums the enemies of the last wave so that wave is
 * left out of the bar, and it shows 全部 after 15 seconds. When the last wave is reached and its
 * deaths meet the wave total, 旗子 is swapped for 旗子升起来.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlagManager : MonoBehaviour
{
    public GameObject 全部;
    public GameObject progress, head;
    public GameObject 旗子,旗子升起来;
    private float targetPercent; // 目标值

    private float currentPercent;

	/// <summary>
	/// Sum of every spawn count of every enemy entry in the last wave; being a float, it also makes
	/// the percent division fractional.
	/// </summary>
	public float enemiesInLastWave;
	
	
    void Start()
    {
        StartCoroutine(Wait());
        currentPercent = 0f;
        targetPercent = 0f;
		
		var waveDatas = 敌人生成.Instance.waveDatas;
		
		if (waveDatas.Length > 0)
        {
            // 获取最后一波数据
            var lastWave = waveDatas[waveDatas.Length - 1];
            
            // 遍历最后一波的每个敌人配置
            foreach (var enemyData in lastWave.enemies)
            {
                // 遍历每个生成点的敌人数量
                for (int i = 0; i < enemyData.counts.Length; i++)
                {
                    enemiesInLastWave += enemyData.counts[i];
                }
            }
        }
    }

    // 更新目标值（由外部调用）
    public void SetPercent(float per)
    {
        targetPercent = per;

    }

    /// <summary>
    /// Each frame closes a deltaTime × 1.5 share of the remaining gap, about 2.5% at 60 frames per
    /// second, so the bar eases in rather than jumping.
    /// </summary>
    void Update()
    {
        // 使用Lerp平滑过渡到目标值

        currentPercent = Mathf.Lerp(currentPercent, targetPercent, Time.deltaTime * 1.5f);

        // 更新UI显示
        progress.GetComponent<Image>().fillAmount = currentPercent;

        // 遗迹位置计算
        float barWidth = progress.GetComponent<RectTransform>().sizeDelta.x;
        float stepLeftpos = barWidth / 2f;

        // The head moves right to left: with a width of 200 it sits at 100 when empty, 0 at half
        // and -100 when full.
        head.GetComponent<RectTransform>().localPosition = new Vector2(
            stepLeftpos - currentPercent * barWidth,
            0
        );

        // Example: 30 total and 10 in the last wave give a denominator of 20, so 5 current zombies
        // set 0.25; from 20 on, the bar is full.
        if (敌人生成.Instance.ZombieCurrent >= 敌人生成.Instance.totalZombies - enemiesInLastWave)
        {
            SetPercent(1);
        }else if(敌人生成.Instance.ZombieCurrent <= 敌人生成.Instance.totalZombies - enemiesInLastWave)
		{
			SetPercent(敌人生成.Instance.ZombieCurrent/(敌人生成.Instance.totalZombies - enemiesInLastWave));
		}

        

        if (敌人生成.Instance.ZombieDieCurrent >= 敌人生成.Instance.totalZombiesInWave && 敌人生成.Instance.waveIndex == 敌人生成.Instance.maxWaveIndex)
        {
            旗子.SetActive(false);
            旗子升起来.SetActive(true);
        } 
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(15f);
        全部.SetActive(true);
    }
}
