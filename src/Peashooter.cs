/*
 * Switches a shooter's animation between idle and attack depending on whether any zombie is inside
 * its trigger. Each frame it sets the state from the list count, fires the matching animator
 * trigger, then drops entries whose objects were destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
public class Peashooter : MonoBehaviour
{
    enum State
    {
        Idle,     // 闲置
        Attack    // 攻击
    }

    private Animator myAnim;
    public List<GameObject> enemiesInRange = new List<GameObject>();
    private State currentState;
    void Start()
    {
        myAnim = GetComponent<Animator>();
        
    }
    void Update()
    {
        UpdateState();
        UpdateAnimation();
        // Destroyed zombies never raise a trigger exit, so they are purged here. The purge runs
        // after the state check, so a destroyed zombie still counts for that frame.
        enemiesInRange.RemoveAll(enemy => enemy == null);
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

    void UpdateState()
    {
        // 判断当前状态，优先使用有效目标
        if (enemiesInRange.Count == 0)
        {
            currentState = State.Idle; // 如果没有目标，进入闲置状态
            return;
        }

        // 如果存在敌人，则进入攻击状态
        if (enemiesInRange.Count > 0)
        {
            currentState = State.Attack;
        }
    }

    void UpdateAnimation()
    {
        switch (currentState)
        {
            case State.Idle:
                myAnim.SetTrigger("idle");
                break;

            case State.Attack:
                myAnim.SetTrigger("attack");
                break;
        }
    }
}
