/*
 * Destroys this object once the HP on it or a parent drops to 半血 or below.
 */
using UnityEngine;

public class NoHpDestroy : MonoBehaviour
{

    public float 半血;
    public HPcontrol hpcontrol;



    void Start()
    {
        hpcontrol = GetComponentInParent<HPcontrol>();
    }
    void Update()
    {
        if (hpcontrol.GetHp() <= 半血)
        {
            Destroy(this.gameObject);
        }

    }
}
