/*
 * Walks a shielded enemy left and halts to attack any plant or wall found in a small circle around
 * attackplace. Each frame Update moves it at speed, or at Slowspeed while HPcontrol reports a
 * slow, and freezes it during the attack animation or after death. CheckForTarget then sets the
 * animator and speed from whether target is set, and Attack hands attackDamage to the target's
 * HPcontrol or Wall.
 */
using UnityEngine;

public class ZombiesShield : MonoBehaviour
{
    public float speed;
    public float attackRange = 0.1f;
    public int attackDamage = 50;
    public float attackCooldown = 0.5f;

    private Animator myAnim;
    float attackCooldownTimer;

	public float originalspeed;
	
	//Debuff参数
	public float Slowspeed;
	public float originalattackCooldown;
	
	//状态表
	public HPcontrol hpcontrol;

	public Collider2D Collider;

    //攻击声音
    private AudioSource audio;
    public GameObject target;
    public GameObject attackplace;

    void Start()
    {
        audio = GetComponent<AudioSource>();


		Collider=GetComponent<Collider2D>();
		hpcontrol=GetComponent<HPcontrol>();
		
        myAnim = GetComponent<Animator>();
        myAnim.SetBool("move", true);
        myAnim.SetBool("attack", false);
        originalspeed=speed;
		originalattackCooldown=attackCooldown;
    }

    void Update()
    {	
		// A slow only takes effect while alive and not attacking, and it doubles the cooldown (0.5
		// becomes 1); when slowed and attacking or dead, nothing moves and the cooldown stays.
		if(hpcontrol.isSlowed && !myAnim.GetBool("attack") && hpcontrol.GetHp() > 0)
		{
			attackCooldown=originalattackCooldown*2;
			transform.Translate(-Slowspeed*Time.deltaTime,0f,0f);
		}
		else if(!hpcontrol.isSlowed)
		{
			// speed is zeroed while attacking or dead and restored from originalspeed once no
			// target is found while alive.
			transform.Translate(-speed*Time.deltaTime, 0f, 0f);
			attackCooldown=originalattackCooldown;
		}
		
		
		
		
		if(myAnim.GetBool("attack"))
		{
			speed = 0;
			myAnim.SetBool("move", false);
		}
		
		if(hpcontrol.GetHp() <= 0)
		{
			speed = 0;
			myAnim.SetBool("move", false);
			// The collider is switched off so the dead zombie no longer shows up in physics
			// queries.
			Collider.enabled=false;
		}
		
        CheckForTarget();
    }

    void CheckForTarget()
    {

        // 修改为新版 OverlapCircleAll
        Collider2D[] colliders = Physics2D.OverlapCircleAll(attackplace.transform.position, attackRange);

        // 遍历所有碰撞结果并手动过滤
        foreach (Collider2D collider in colliders)
        {
            // 排除带 BoxCollider2D 的物体
            if (!(collider is BoxCollider2D))
            {
                // Box colliders are ignored; a Plant-tagged object needs an enabled HPcontrol,
                // while a wall tag alone is enough.
                HPcontrol plantHp = collider.GetComponent<HPcontrol>();
                if ((collider.gameObject.CompareTag("Plant") 
					&& plantHp != null && plantHp.enabled)
				|| collider.gameObject.CompareTag("wall")
					)
				{
                    // Nothing in this class clears target, so once it is set the walk branch below
                    // stays off unless the object is destroyed, which Unity treats as null.
                    target = collider.gameObject;
                    break;
                }
            }
        }

        if (target != null && hpcontrol.GetHp() > 0)
        {
            myAnim.SetBool("move", false);
            myAnim.SetBool("attack",true);
			speed=0;
        }

        if (target == null && hpcontrol.GetHp() > 0)
        {
            myAnim.SetBool("move", true);
            myAnim.SetBool("attack",false);
			speed = originalspeed;
        }
    }

    /// <summary>
    /// Uses the stored target; if it has both an enabled HPcontrol and a Wall, each receives
    /// attackDamage.
    /// </summary>
    void Attack()
    {
        HPcontrol plantHp = target.GetComponent<HPcontrol>();
        if (plantHp != null && plantHp.enabled)
        {
            audio.Play();
            plantHp.Highlight();
            plantHp.AddHp(attackDamage);
			if(plantHp.GetHp() <= 0)
			{
				plantHp.Die();
			}

        }
        Wall wall = target.GetComponent<Wall>();
        if (wall != null)
        {
            audio.Play();
            wall.AddHp(attackDamage);
        }

    }
}
