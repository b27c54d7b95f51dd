using System.Collections;
using UnityEngine;

/// <summary>
/// The level opens in Move, with the cards locked, and turns to Playing after moveTime seconds.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public enum State
    {
        Move,     // 开场
        Playing   // 游戏中
    }

    public State currentState = State.Move;
    public float moveTime = 3f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(Opening());
    }

    IEnumerator Opening()
    {
        yield return new WaitForSeconds(moveTime);
        currentState = State.Playing;
    }
}
