/*
 * Drives a boss that moves between cells of a grid laid out from where it was placed, one cell per
 * cycle of a single endless coroutine. Each cycle picks a random neighbouring cell, decides
 * whether to walk or roll, and glides there through MoveToPosition. It then raycasts left for a
 * plant, fires the attack trigger when one is found, and rests. CheckForPlant stores the plant it
 * finds in target, and the public Attack later damages it. Update only mirrors HP into a text
 * label and restores the scale whenever no roll is under way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Boss1 : MonoBehaviour
{
    public int gridRows = 5;      // 5行
    public int gridColumns = 3;   // 3列
    /// <summary>
    /// Filled by InitializeMovePoints and indexed [row, column], so a grid position is looked up as
    /// [y, x].
    /// </summary>
    public Vector2[,] movePoints;
    public float horizontalSpacing = 1f;
    public float verticalSpacing = 1f;

    public float normalSpeed = 0.5f;
    /// <summary>
    /// x is the column and y the row into movePoints.
    /// </summary>
    public Vector2Int currentGridPos;
    public float normalWaitTime = 2f;
    public float specialWaitTime = 5f;
    /// <summary>
    /// Counts finished moves; every fifth one gets the longer rest.
    /// </summary>
    private int moveCount;
    private float currentSpeed;
    private bool isMoving;
    private Vector2 targetPosition;

    public string moveBool = "move";
    public string rollBool = "roll";
    public string attackTrigger = "attack";
    private Animator animator;

    private Vector3 originalScale;
    private bool isRolling;

    public float attackRange = 1.5f;
    public int attackDamage = 10;
    public LayerMask plantLayer;
    private GameObject target;




    // 音效
    private AudioSource audioSource;






    //curse
    private bool lastMoveWasRoll;
    /// <summary>
    /// Set by each roll and cleared by the next move that reaches its branch; together with
    /// lastMoveWasRoll it shapes the roll chances traced in BossBehaviorRoutine.
    /// </summary>
    private bool preventNextRoll;

    //状态表
    public HPcontrol hpcontrol;



    public Text text;

    void Start()
    {
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        originalScale = transform.localScale;
        currentSpeed = normalSpeed;
        hpcontrol=GetComponent<HPcontrol>();

        // Must run before the start cell is read below, because the grid is built from the
        // position the boss was placed at.
        InitializeMovePoints();

        // Cell (2, 2) is column 2, row 2, so with spacing 1 the boss jumps 2 units right and 2
        // down from where it was placed.
        currentGridPos = new Vector2Int(2, 2);
        transform.position = movePoints[currentGridPos.y, currentGridPos.x];

        StartCoroutine(BossBehaviorRoutine());
    }

    void Update()
    {
        // Needs text and an HPcontrol on the same object; shows HP as current/max.
        text.text = hpcontrol.Hp + "/" + hpcontrol.maxHp;


        // 动画状态重置
        if (!isRolling)
        {
            // Undoes, on every frame that isRolling is false, any flip applied for a rightward
            // roll.
            transform.localScale = originalScale;
        }
    }

    void InitializeMovePoints()
    {
        movePoints = new Vector2[gridRows, gridColumns];
        Vector2 startPos = transform.position;

        for (int row = 0; row < gridRows; row++)
        {
            for (int col = 0; col < gridColumns; col++)
            {
                // Columns step right and rows step down; with spacing 1, [4, 2] lies 2 right of
                // and 4 below the start.
                movePoints[row, col] = startPos + new Vector2(col * horizontalSpacing, -row * verticalSpacing);
            }
        }
    }

    IEnumerator BossBehaviorRoutine()
    {
        while (true)
        {
            // 计算下一个移动位置
            Vector2Int nextGridPos = GetNextMovePosition();
            targetPosition = movePoints[nextGridPos.y, nextGridPos.x];
            // The same offset is added to every target, so the boss stands slightly right of and
            // below each grid point.
            targetPosition += new Vector2(0.15f, -0.1f);

            //curse
            if (lastMoveWasRoll)
            {
                // 如果上一次是Roll，这次有15%的概率Roll
                isRolling = Random.value < 0.15f;
            }
            else if (preventNextRoll)
            {
                // 如果是第一次移动且有preventNextRoll标记，则强制不是Roll
                isRolling = false;
                // Trace: a roll sets both flags, and the next move rolls only 15% of the time.
                // Once a walk follows, the move after it lands here and is forced to walk, and
                // then the usual 35% applies again.
                preventNextRoll = false;
            }
            else
            {
                // 非上一次Roll的情况下，有35%的概率可以是Roll
                isRolling = Random.value < 0.35f;
            }

            // 更新上一次Roll标记
            lastMoveWasRoll = isRolling;

            // 设置是否为第一次移动后的防Roll标记
            if (isRolling)
            {
                preventNextRoll = true; // 如果当前是Roll，下一次移动会自动不是Roll
            }

            // Roll and walk use separate animator bools, and each is cleared again after the move.
            if(!isRolling)
                animator.SetBool(moveBool,true);
            else
            animator.SetBool(rollBool, true);

            // 检查移动方向，决定是否翻转
            if (isRolling)
            {
                // Only rolls flip: a rightward roll mirrors the sprite on x, and any other roll
                // keeps the original scale.
                if (nextGridPos.x > currentGridPos.x) // 如果是往右移动（x值增加），则翻转
                {
                    transform.localScale = new Vector3(-originalScale.x, originalScale.y, originalScale.z);
                }
                else
                {
                    transform.localScale = originalScale;
                }
			    // Untagged while rolling, so anything that looks for the "Zombies" tag does not
			    // see the boss until the roll ends.
			    gameObject.tag = "Untagged";
                currentSpeed = normalSpeed * 2f; // 翻滚时速度加倍
            }
            else
            {
                currentSpeed = normalSpeed;
            }

            // 移动到目标位置
            isMoving = true;
            // Waiting on the nested coroutine holds this loop until the boss reaches the target.
            yield return StartCoroutine(MoveToPosition(targetPosition));
            isMoving = false;

            // 特殊行为处理
            if (isRolling)
            {
                // The roll state, tag and speed are restored only after this pause, so the boss
                // stays Untagged through it.
                yield return new WaitForSeconds(1.117f);
                animator.SetBool(rollBool, false);
                gameObject.tag = "Zombies";
                currentSpeed = normalSpeed;
                isRolling = false;
                
            }

            animator.SetBool(moveBool, false);

            // 更新当前位置
            currentGridPos = nextGridPos;
            moveCount++;

            // 检测攻击
            if (CheckForPlant())
            {
                animator.SetTrigger(attackTrigger);
                
            }

            // 休息时间
            float waitTime = (moveCount % 5 == 0) ? specialWaitTime : normalWaitTime;
            // With the defaults, moves 5, 10, 15 and so on rest 5 seconds, and every other move
            // rests 2.
            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// The fraction is elapsed time × currentSpeed / distance, so a 1-unit hop at speed 0.5 takes 2
    /// seconds and a roll at speed 1 takes 1. Vector2.Lerp clamps the fraction at 1, the loop ends
    /// within 0.01, and the position then snaps to the target.
    /// </summary>
    IEnumerator MoveToPosition(Vector2 target)
    {
        // 记录开始移动时是否处于滚动状态
        bool wasRolling = isRolling;

        Vector2 startPos = transform.position;
        float journeyLength = Vector2.Distance(startPos, target);
        float startTime = Time.time;

        while (Vector2.Distance(transform.position, target) > 0.01f)
        {
            float distCovered = (Time.time - startTime) * currentSpeed;
            float fractionOfJourney = distCovered / journeyLength;
            transform.position = Vector2.Lerp(startPos, target, fractionOfJourney);
            yield return null;
        }

        transform.position = target;

        // 如果之前是滚动状态，立即结束滚动
        if (wasRolling)
        {
            // Clears the roll animation on arrival, ahead of the pause in BossBehaviorRoutine.
            animator.SetBool(rollBool, false);
        }
    }

    /// <summary>
    /// Collects only the orthogonal steps that stay inside the grid (2 at a corner, 3 on an edge, 4
    /// inside) and picks one uniformly; the grid needs more than one cell so that the list has an
    /// entry.
    /// </summary>
    Vector2Int GetNextMovePosition()
    {
        List<Vector2Int> possibleMoves = new List<Vector2Int>();

        // 添加可能的移动方向
        if (currentGridPos.x > 0) possibleMoves.Add(new Vector2Int(-1, 0));
        if (currentGridPos.x < gridColumns - 1) possibleMoves.Add(new Vector2Int(1, 0));
        if (currentGridPos.y > 0) possibleMoves.Add(new Vector2Int(0, -1));
        if (currentGridPos.y < gridRows - 1) possibleMoves.Add(new Vector2Int(0, 1));

        // 随机选择移动方向
        Vector2Int move = possibleMoves[Random.Range(0, possibleMoves.Count)];
        return new Vector2Int(currentGridPos.x + move.x, currentGridPos.y + move.y);
    }

    bool CheckForPlant()
    {
        // Only the first collider on plantLayer along the ray counts, and it must carry the Plant
        // tag; the ray starts 0.25 above the boss and runs attackRange to the left.
        RaycastHit2D hit = Physics2D.Raycast(transform.position + new Vector3(0, 0.25f), Vector2.left, attackRange, plantLayer);
        if (hit.collider != null && hit.collider.CompareTag("Plant"))
        {
            // Kept for Attack, which acts on the plant from the latest successful check.
            target = hit.collider.gameObject;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing when target is missing or its HPcontrol is disabled; otherwise it passes
    /// attackDamage to AddHp and calls Die once GetHp reports zero or less.
    /// </summary>
    public void Attack()
    {




        if (target == null) return;

        HPcontrol plantHp = target.GetComponent<HPcontrol>();
        if (plantHp != null && plantHp.enabled)
        {
            plantHp.Highlight();
            plantHp.AddHp(attackDamage);
            if(plantHp.GetHp() <= 0)
            {
                plantHp.Die();
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (movePoints != null)
        {
            Gizmos.color = Color.blue;
            for (int row = 0; row < gridRows; row++)
            {
                for (int col = 0; col < gridColumns; col++)
                {
                    Gizmos.DrawWireSphere(movePoints[row, col], 0.2f);
                }
            }
        }

        // 攻击范围可视化
        Gizmos.color = Color.red;
        // Same origin and length as the raycast in CheckForPlant, so the red line shows the attack
        // reach.
        Vector2 attackStart = transform.position + new Vector3(0, 0.25f);
        Gizmos.DrawLine(attackStart, attackStart + Vector2.left * attackRange);
    }
}
