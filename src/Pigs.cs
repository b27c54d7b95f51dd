/*
 * Moves an enemy left through a Rigidbody2D while it bobs around its starting height. Each frame
 * CheckForTarget looks for a wall just ahead. Finding one stops movement, plays the attack
 * animation and deals damage, repeated every attackCooldown seconds while the wall stays in range.
 * With no wall found the pig walks again, and at zero HP it stops and its collider is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pigs : MonoBehaviour
{
    public float speed;
    public float speedY = 0.5f;
    public float attackRange = 0.1f;
    public int attackDamage = 100;
    public float attackCooldown = 1f;

    private Animator myAnim;
    float attackCooldownTimer;

    public bool move = true;

    public float PIG;
    public float duration;

    private Rigidbody2D rb;
    public float originalspeed;
    public float Animatedtime=0.75f;

    //状态表
    public HPcontrol hpcontrol;

    public Collider2D Collider;
    void Start()
    {
		Collider=GetComponent<Collider2D>();
		hpcontrol=GetComponent<HPcontrol>();

        // Centre of the vertical bob, fixed at spawn.
        PIG = transform.position.y;
        myAnim = GetComponentInChildren<Animator>();
        myAnim.SetBool("move", true);
        myAnim.SetBool("attack", false);
        rb = GetComponent<Rigidbody2D>();
        originalspeed = speed;
    }

    void Update()
    {
        if (move && hpcontrol.GetHp() > 0)
        {
            Move();
        }
        CheckForTarget();
		if(hpcontrol.GetHp() <= 0)
		{
			// Move is already skipped at zero HP; a disabled collider also drops out of physics
			// queries.
			Collider.enabled=false;
		}
    }
    private void Move()
    {
        // PingPong runs from 0 to 2 × duration and back, so subtracting duration bobs between PIG
        // - duration and PIG + duration; each sweep takes 2 × duration / speedY seconds.
        float newY = PIG + Mathf.PingPong(Time.time * speedY, 2 * duration) - duration;
        Vector2 newPosition = new Vector2(transform.position.x - speed * Time.deltaTime, newY);

        rb.MovePosition(newPosition);
    }

    void CheckForTarget()
    {
        // 修改为新版 OverlapCircleAll
        Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(transform.position.x - 0.3f, transform.position.y), attackRange);
        // The probe circle is centred 0.3 left of the pig; only non-box colliders tagged wall
        // count, and the first match wins.
        GameObject target = null;

        // 遍历所有碰撞结果并手动过滤
        foreach (Collider2D collider in colliders)
        {
            if (!(collider is BoxCollider2D) && collider.gameObject.CompareTag("wall"))
            {
                target = collider.gameObject;
                break;
            }
        }

        // A hit is dealt at most once per attackCooldown, while the wall stays in range and the pig
        // lives.
        if (target != null && attackCooldownTimer <= 0f && hpcontrol.GetHp() > 0)
        {
            Attack(target);
            move = false;
            attackCooldownTimer = attackCooldown;
        }
        if (attackCooldownTimer > 0f)
        {
            attackCooldownTimer -= Time.deltaTime;
        }

        if (target == null)
        {
            myAnim.SetBool("move", true);
            myAnim.SetBool("attack", false);
            // The pig walks again with nothing in range, but a running cooldown must still expire
            // before the next hit.
            move = true;
        }
    }

    /// <summary>
    /// Damage goes only to objects with a Wall component, passing attackDamage to its AddHp.
    /// </summary>
    void Attack(GameObject target)
    {
        
        Wall wall = target.GetComponent<Wall>();
        if (wall != null)
        {
            StartCoroutine(wait());

            myAnim.SetBool("move", false);
            myAnim.SetBool("attack", true);
            wall.AddHp(attackDamage);
        }
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(Animatedtime);
    }
}
