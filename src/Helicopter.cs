/*
 * Patrols up and down between a list of y values while keeping x and z. Update alternates between
 * moving toward the chosen value and waiting waitTime seconds there, setting the move and idle
 * animator bools to match. After each wait a new index is drawn at random, excluding the one just
 * reached whenever another exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class Helicopter : MonoBehaviour
{
    [Header("移动参数")]
    public float moveSpeed = 2f;
    public float waitTime = 5f;
    public float positionTolerance = 0.01f;
    public Animator animator;

    [Header("巡逻点设置")]
    public List<float> patrolPoints = new List<float> { -2f, -1f, 0f, 1f, 2f };

    /// <summary>
    /// -1 means no target yet, so the first draw may pick any index.
    /// </summary>
    private int currentTargetIndex = -1;
    private float timer;
    private bool isMoving = true;

    void Start()
    {
        // Replaces any Animator set in the Inspector with the one on this object.
        animator = GetComponent<Animator>();
        SelectNewTarget();
    }

    void Update()
    {
        if (isMoving)
        {
            animator.SetBool("move", true);
            animator.SetBool("idle", false);
            MoveToTarget();
        }
        else
        {
            animator.SetBool("move", false);
            animator.SetBool("idle", true);
            WaitAtTarget();
        }
    }

    void MoveToTarget()
    {
        Vector3 targetPosition = new Vector3(
            transform.position.x,
            patrolPoints[currentTargetIndex],
            transform.position.z
        );

        // 垂直移动
        transform.position = Vector3.MoveTowards(
            transform.position,
            targetPosition,
            moveSpeed * Time.deltaTime
        );

        // 到达判定
        if (Mathf.Abs(transform.position.y - targetPosition.y) <= positionTolerance)
        {
            // Arrival is judged on y alone, within positionTolerance; the timer restarts for the
            // wait.
            isMoving = false;
            timer = 0;
        }
    }

    void WaitAtTarget()
    {



        timer += Time.deltaTime;
        if (timer >= waitTime)
        {
            SelectNewTarget();
            isMoving = true;
        }
    }

    /// <summary>
    /// With one point, the first call picks 0 and later calls keep 0 through the empty branch; with
    /// no points, the index is left as it was.
    /// </summary>
    void SelectNewTarget()
    {
        if (patrolPoints.Count == 0) return;

        // 排除当前所在索引
        List<int> availableIndices = new List<int>();
        for (int i = 0; i < patrolPoints.Count; i++)
        {
            if (i != currentTargetIndex)
                availableIndices.Add(i);
        }

        if (availableIndices.Count == 0)
        {
            currentTargetIndex = 0;
            return;
        }

        // 随机选择新目标
        currentTargetIndex = availableIndices[Random.Range(0, availableIndices.Count)];
    }


}
