/*
 * When the HP on this object or a parent drops to 没血 or below, spawns 粒子 here and destroys this
 * object.
 */
using UnityEngine;

public class 掉落 : MonoBehaviour
{
    public float 没血;
    public HPcontrol hpcontrol;
    public GameObject 粒子;


    void Start()
    {

        hpcontrol = GetComponentInParent<HPcontrol>();
    }
    void Update()
    {
        if (hpcontrol.GetHp() <= 没血)
        {
            Instantiate(粒子, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}
