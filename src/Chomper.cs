/*
 * Runs a plant's bite cycle from a list of zombies kept by its trigger collider. Each frame,
 * Update first pushes the current state into the Animator's bools. It then adds to attacktime
 * while charge is set, and only then advances the state. An animation change therefore shows one
 * frame after the state change. The state goes from Idle to Attack when a zombie is in range and
 * charge is off. It goes from Attack to Jaw once charge is on, and from Jaw to Swallow when
 * attacktime reaches attackRate. swallow() returns it to Idle. Nothing in this class sets charge
 * or calls swallow().
 */
using System.Collections.Generic;
using UnityEngine;
public class Chomper : MonoBehaviour
{
    public enum State
    {
        Idle,
        Jaw,
        Attack,
        Swallow,
    }

    /// <summary>
    /// Only the trigger callbacks below add or remove entries. ChomperATK treats index 0 as the
    /// victim.
    /// </summary>
    public List<GameObject> enemiesInRange = new List<GameObject>();
    public float attackRate;
    public float attacktime;
    Animator myAnim;
    public State currentState;
    /// <summary>
    /// While true, Update accumulates attacktime and UpdateState takes its charged branches.
    /// </summary>
    public bool charge;
    void Start()
    {
        myAnim = GetComponent<Animator>();
        currentState = State.Idle; 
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
        UpdateAnimation();
        if (charge)
        {
            attacktime += Time.deltaTime;
        }
      
        UpdateState();
    }
    void swallow()
    {
        currentState= State.Idle;
    }
    /// <summary>
    /// Attack to Jaw needs attacktime below attackRate, and Jaw to Swallow needs it at or above, so
    /// one call never goes straight from Attack to Swallow. Example with attackRate 2 and charge
    /// on: at attacktime 1.9, Attack becomes Jaw. On a later frame at 2.05, Jaw becomes Swallow and
    /// the timer resets.
    /// </summary>
    void UpdateState()
    {
        if (charge == false)
        {
            if (currentState == State.Idle && enemiesInRange.Count > 0)
            {
                currentState = State.Attack;
            }
        }
        else
        {
            if (currentState == State.Attack&&attacktime < attackRate)
            {
                currentState = State.Jaw;
            }
        }
       
        if (charge == true)
        {
            if (currentState == State.Jaw && attacktime >= attackRate)
            {
                currentState = State.Swallow;
                // Resetting here means the next Swallow needs a full attackRate of charged time
                // again.
                attacktime = 0f;
            }
        }
    }

    /// <summary>
    /// Idle clears attack, jaw and swallow but leaves idle alone. Every other state sets exactly
    /// one of those three to true and clears the rest, including idle.
    /// </summary>
    void UpdateAnimation()
    {
        switch (currentState)
        {
            case State.Idle:
                myAnim.SetBool("swallow", false);
                myAnim.SetBool("jaw", false);
                myAnim.SetBool("attack", false);
                break;
            case State.Swallow:
                myAnim.SetBool("swallow", true);
                myAnim.SetBool("idle", false);
                myAnim.SetBool("attack", false);
                myAnim.SetBool("jaw", false);
                break;
            case State.Attack:
                myAnim.SetBool("attack", true);
                myAnim.SetBool("idle", false);
                myAnim.SetBool("swallow", false);
                myAnim.SetBool("jaw", false);
                break;
            case State.Jaw:
                myAnim.SetBool("jaw", true);
                myAnim.SetBool("attack", false);
                myAnim.SetBool("idle", false);
                myAnim.SetBool("swallow", false);
                break;


        }
    }
}
