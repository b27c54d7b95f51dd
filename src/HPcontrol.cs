using System.Collections;
using UnityEngine;

/// <summary>
/// Health of a plant or zombie. AddHp takes the damage as it stands; callers check GetHp and call Die
/// themselves.
/// </summary>
public class HPcontrol : MonoBehaviour
{
    public float Hp;
    public float maxHp;

    //死亡参数
    public bool hasHead = true;
    public float dieTime = 1f;
    public bool isCharred;
    public GameObject 灰;

    //Debuff参数
    public bool isSlowed;
    public float slowTime = 3f;
    private float slowTimer;

    private SpriteRenderer[] sprites;
    private Color[] originalColors;

    void Awake()
    {
        // 保存子物体的初始材质颜色
        sprites = GetComponentsInChildren<SpriteRenderer>();
        originalColors = new Color[sprites.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            originalColors[i] = sprites[i].material.color;
        }
    }

    void Update()
    {
        if (isSlowed)
        {
            slowTimer -= Time.deltaTime;
            isSlowed = slowTimer > 0;
        }
    }

    public float GetHp()
    {
        return Hp;
    }

    public void AddHp(float hp)
    {
        Hp -= hp;
    }

    public void Slow()
    {
        isSlowed = true;
        slowTimer = slowTime;
    }

    public void Highlight()
    {
        StartCoroutine(Flash());
    }

    IEnumerator Flash()
    {
        // 提高亮度
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i] != null)
            {
                sprites[i].material.color = new Color(1.5f, 1.5f, 1.5f, 1.5f);
            }
        }

        yield return new WaitForSeconds(0.1f);

        // 恢复初始材质颜色
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i] != null)
            {
                sprites[i].material.color = originalColors[i];
            }
        }
    }

    /// <summary>
    /// Counts the death once through the disabled DieCount; a charred body leaves its ash at once,
    /// any other goes after dieTime.
    /// </summary>
    public void Die()
    {
        DieCount dieCount = GetComponent<DieCount>();
        if (dieCount != null)
        {
            dieCount.enabled = true;
        }

        if (isCharred)
        {
            Transform place = transform.Find("生成灰");
            if (灰 != null)
            {
                Instantiate(灰, place != null ? place.position : transform.position, Quaternion.identity);
            }
            Destroy(gameObject);
            return;
        }

        Animator animator = GetComponent<Animator>();
        if (hasHead && animator != null)
        {
            animator.SetBool("die", true);
        }
        Destroy(gameObject, dieTime);
    }
}
