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
        sunManagement = GameObject.Find("Sun Management").GetComponent<Transform>();
        // The sun flies to the "Sun Management" object in 0.5 s. Its value is added only on
        // arrival, and then it is destroyed.
        transform.DOMove(sunManagement.position, 0.5f).OnComplete(() =>
        {
            
            int cash = numbers;
            planted.currentMoney += cash;
            Destroy(gameObject); // 销毁阳光物体
        });
    }
}
