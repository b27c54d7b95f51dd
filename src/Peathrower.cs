/*
 * Aims a shooter along its row by scanning the whole scene each frame instead of using trigger
 * events. UpdateEnemies rebuilds the list from every Zombies-tagged object within 0.2 units
 * vertically of this collider's center and to its right. UpdateState and UpdateAnimation then
 * choose attack or idle from the count. UpdateTarget puts the horizontally closest zombie in slot
 * 0. horizontalRange only sizes the editor gizmo; the scan itself has no horizontal limit.
 */
using System.Collections.Generic;
using UnityEngine;
public class Peathrower : MonoBehaviour
{
    enum State
    {
        Idle,     // 闲置
        Attack    // 攻击
    }

    public List<GameObject> enemiesInRange = new List<GameObject>(); // 当前攻击范围内的敌人列表
    public GameObject pea;
    public GameObject shoot;
    public float attackRate; // 攻击间隔
    public float nextAttackTime;
    private Animator myAnim;
    public Vector2 velocity;
    private State currentState;

    public Color gizmoColor = Color.red; // 矩形框颜色

    public float horizontalRange = 10f; // 水平检测范围


    private void Start()
    {
        myAnim = GetComponent<Animator>();
    }

    /// <summary>
    /// Distance is measured from this object's position to each enemy's collider center along x.
    /// Example: with this plant at x 0 and zombies at x 4 and x 2, the one at 2 wins.
    /// </summary>
    void UpdateTarget()
    {
        // 遍历 enemiesInRange，找出最近的敌人
        float closestDistance = float.MaxValue;
        GameObject closestEnemy = null;

        foreach (var enemy in enemiesInRange)
        {
            Collider2D enemyCollider = enemy.GetComponent<Collider2D>();
            if (enemyCollider != null)
            {
                float distance = Mathf.Abs(transform.position.x - enemyCollider.bounds.center.x); // 计算水平距离
                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestEnemy = enemy;
                }
            }
        }

        // 更新 enemiesInRange 包含最近的敌人
        if (closestEnemy != null)
        {
            // Slot 0 is overwritten rather than the list being reordered, so the other entries
            // stay where they were.
            enemiesInRange[0] = closestEnemy; // 保护敌人不为空
        }
    }
    /// <summary>
    /// Draws a box 0.4 units tall that starts at this collider's center and extends horizontalRange
    /// to the right. Its height matches the ±0.2 band used by UpdateEnemies. The short vertical
    /// line marks the center.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = gizmoColor;

        // 获取当前物体的 Collider2D
        Collider2D collider = GetComponent<Collider2D>();
        Vector2 gizmoSize = new Vector2(horizontalRange, 0.4f); // 设置Gizmos大小
        Gizmos.DrawWireCube(collider.bounds.center + new Vector3(horizontalRange / 2, 0, 0), gizmoSize);
        Gizmos.DrawLine(collider.bounds.center + new Vector3(0, 0.2f,0), collider.bounds.center - new Vector3(0, 0.2f, 0));
    }
    void UpdateEnemies()
    {
        // Rebuilding from scratch each frame means no entry carries over from an earlier frame.
        enemiesInRange.Clear(); // 清空目标列表

        // 查找场景中所有标签为 Zombies 的敌人
        GameObject[] allEnemies = GameObject.FindGameObjectsWithTag("Zombies");

        foreach (var enemy in allEnemies)
        {
            // 检查是否在 Gizmos 矩形范围内
            Collider2D collider = GetComponent<Collider2D>();
            Collider2D enemyCollider = enemy.GetComponent<Collider2D>();

            if (enemyCollider != null)
            {

                // 计算Y轴方向的绝对距离
                float verticalDistance = Mathf.Abs(collider.bounds.center.y - enemyCollider.bounds.center.y);

                // 计算水平方向距离
                float horizontalDistance = enemy.transform.position.x - collider.bounds.center.x;

                // 在范围内检查标签为 Zombies
                if (verticalDistance <= 0.2f && horizontalDistance > 0) // 检查Y轴范围和水平距离
                {
                    enemiesInRange.Add(enemy);
                }
            }
        }
    }

    /// <summary>
    /// Order matters here. The list is rebuilt before state and animation read it, and UpdateTarget
    /// runs after them, so slot 0 holds the nearest zombie once the frame's Update ends.
    /// </summary>
    void Update()
    {
        // 持续更新目标库
        UpdateEnemies();
        UpdateState(); // 更新当前动画状态
        
         
        UpdateAnimation();
        UpdateTarget();
        // 清除目标列表中的空引用
        enemiesInRange.RemoveAll(enemy => enemy == null);
        
    }

    void UpdateState()
    {
        // 判断当前状态，优先使用有效目标
        // 如果有有效目标，切换到攻击状态
        if (enemiesInRange.Count > 0)
        {
            currentState = State.Attack;
            return;
        }
        currentState = State.Idle; // 如果没有目标，进入闲置状态
        
    }

    void UpdateAnimation()
    {
        switch (currentState)
        {
            case State.Idle:
                myAnim.SetBool("attack", false);
                myAnim.SetBool("idle", true);
                break;
            case State.Attack:
                myAnim.SetBool("attack", true);
                myAnim.SetBool("idle", false);
                break;
        }
    }
}
