/*
 * Drives an attack cycle from trigger contacts and the charge flag. Zombies-tagged colliders that
 * enter the trigger are tracked in enemiesInRange. From Idle, any tracked enemy switches to Attack
 * and sets the animator's attack bool. While in Attack, charge becoming true moves to Swallow and
 * clears that bool, and charge becoming false returns Swallow to Idle.
 */
using System.Collections.Generic;
using UnityEngine;
public class TripleChomper : MonoBehaviour
{
    private Animator myAnim;
    public enum State
    {
        Idle,Jaw,Attack,Swallow
    }
    public State currentState;
    public List<GameObject> enemiesInRange = new List<GameObject>();
    public bool charge;
    void Start()
    {
        myAnim = GetComponent<Animator>();
        currentState = State.Idle;
    }
    void Update()
    {
        if (currentState == State.Idle && enemiesInRange.Count>0)
        {
            currentState=State.Attack;
            myAnim.SetBool("attack", true);
        }
        else if (charge&&currentState==State.Attack)
        {
            currentState = State.Swallow;
            myAnim.SetBool("attack", false);
        }
        else
        {
            if (!charge && currentState == State.Swallow)
            {
                currentState = State.Idle;
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)//触碰对象，僵尸对象存在列表中
    {
        if (collision.gameObject.tag == "Zombies")
        {
            enemiesInRange.Add(collision.gameObject);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)//僵尸对象离开，退出列表
    {
        if (collision.gameObject.tag == "Zombies")
        {
            enemiesInRange.Remove(collision.gameObject);
        }
    }
}
