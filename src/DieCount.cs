/*
 * Each enable adds one to both death counters on 敌人生成.Instance.
 */
using UnityEngine;

public class DieCount : MonoBehaviour
{
    void OnEnable()
    {
        敌人生成.Instance.ZombieDieNumber++;
        敌人生成.Instance.ZombieDieCurrent++;
    }
}
