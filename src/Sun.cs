/*
 * Flies this object to the object named "Sun Management" over half a second, then adds numbers to
 * the Planted instance's currentMoney and destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Sun : MonoBehaviour
{
    public Transform sunManagement;
    public Planted planted;
    public int numbers;

    void Start()
    {
        planted = FindObjectOfType<Planted>();
        sunManagement = GameObject.Find("Sun Management").transform;
        transform.DOMove(sunManagement.position, 0.5f).OnComplete(() =>
        {
            planted.currentMoney += numbers;
            Destroy(gameObject); // 销毁阳光物体
        });
    }
}
