/*
 * Runs a charge-and-fire cycle for a plant from a zombie list kept by its trigger. Update adds to
 * attacktime while charge is set. Once attacktime reaches attackRate, it fires the charge trigger,
 * clears charge and resets the timer. It then lets PerformAttack move Idle to Attack, updates the
 * state and sets the animator trigger for that state. The cd case in UpdateAnimation is where
 * charge gets set again.
 */
using System.Collections.Generic;
using UnityEngine;

public class NutConnon : MonoBehaviour
{
    private enum State
    {
        Idle,//闲置
        Charge, // 充电
        Attack, // 攻击
        cd,
    }
    public List<GameObject> enemiesInRange = new List<GameObject>();
    public GameObject nut;
    public GameObject shoot;
    public float attackRate;
    public float attacktime;
    Animator myAnim;
    private State currentState;
    public bool charge;
    void Start()
    {
        myAnim = GetComponent<Animator>();
        currentState = State.Idle; // 初始状态为 Idle
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Zombies")
        {
            enemiesInRange.Add(collision.gameObject);
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Zombies")
        {
            enemiesInRange.Remove(collision.gameObject);
        }
    }
    void Update()
    {
        if (charge)
        {
            attacktime += Time.deltaTime;
        }
        // Example: attackRate 3 at 60 fps takes about 180 charged frames to get here.
        if (attacktime >= attackRate)
        {
            charge = false;
            attacktime = 0;
            myAnim.SetTrigger("charge");
        }
        PerformAttack();

        UpdateState();
        UpdateAnimation();
    }
    /// <summary>
    /// With no zombies in range the state falls back to Idle whatever the charge status.
    /// </summary>
    void UpdateState()
    {
        if (enemiesInRange.Count == 0)
        {
            currentState = State.Idle;
        }
        else if (charge == true && currentState == State.cd && attacktime >= attackRate && enemiesInRange.Count > 0)
        {
            currentState = State.Charge;
        }
        else if (currentState == State.Charge && attacktime >= attackRate && enemiesInRange.Count > 0)
        {
            currentState = State.Idle;
        }
    }

        /// <summary>
        /// Triggers are set on every frame the state holds, not only when it changes.
        /// </summary>
        void UpdateAnimation()
    {
        switch (currentState)
        {
            case State.Charge:
                myAnim.SetTrigger("charge");
                break;

            case State.Attack:
                myAnim.SetTrigger("attack");
                break;
            case State.cd:
                myAnim.SetTrigger("cd");
                charge = true;
                // With the increment in Update, attacktime grows by two frame times per frame
                // while in cd, about 2/60 second per frame at 60 fps.
                attacktime += Time.deltaTime;
                break;

        }
    }
    void PerformAttack()
    {
        if (currentState == State.Idle && enemiesInRange.Count > 0)
        {
            currentState = State.Attack;
        }
    }
}
