/*
 * Moves an enemy along x with a direction redrawn every 3 seconds by a coroutine that runs while
 * HP is above zero. Update applies currentSpeed, or Slowspeed while slowed. On death it zeroes the
 * speed and disables the collider.
 */
using System.Collections;
using UnityEngine;

public class 跳跳僵尸 : MonoBehaviour
{
    public float speed;
    public float Slowspeed;
    private Animator myAnim;

    public float originalspeed;
    public HPcontrol hpcontrol;
    public Collider2D Collider;

    // 当前移动速度（含方向）
    private float currentSpeed;

    void Start()
    {
        Collider = GetComponent<Collider2D>();
        hpcontrol = GetComponent<HPcontrol>();
        myAnim = GetComponent<Animator>();

        originalspeed = speed;
        currentSpeed = speed;

        StartCoroutine(CheckSpeedDirection());
    }

    void Update()
    {
        // Slowed movement ignores the drawn direction and goes by Slowspeed alone, and only while
        // alive.
        if (hpcontrol.isSlowed && hpcontrol.GetHp() > 0)
        {
            transform.Translate(-Slowspeed * Time.deltaTime, 0f, 0f);
        }
        else if (!hpcontrol.isSlowed)
        {
            transform.Translate(-currentSpeed * Time.deltaTime, 0f, 0f);
        }

        if (hpcontrol.GetHp() <= 0)
        {
            currentSpeed = 0;
            Collider.enabled = false;
        }
    }

    // 协程：随机选择速度方向
    IEnumerator CheckSpeedDirection()
    {
        // The loop stops once HP reaches zero, and Update then holds currentSpeed at 0.
        while (hpcontrol.GetHp() > 0)
        {
            // 随机选择方向并设置速度
            if (Random.Range(0.0f, 1.0f) <= 0.7f)
            {
                // 70% of draws keep the full speed leftward; the rest go right at half speed,
                // since Translate receives -currentSpeed. With speed 2 that is -2 or +1 units per
                // second on x.
                currentSpeed = Mathf.Abs(speed);
            }
            else
            {
                currentSpeed = -Mathf.Abs(speed/2);
            }

            yield return new WaitForSeconds(3f); // 每3秒检查一次
        }
    }
}
