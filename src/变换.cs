/*
 * Puts sprites on this object's renderer once the HP on it or a parent drops to 半血 or below,
 * reapplying it every frame after that.
 */
using UnityEngine;

public class 变换 : MonoBehaviour
{
    public Sprite sprites;
    public SpriteRenderer Spriterenderer;

    public float 半血;
    public HPcontrol hpcontrol;




    void Start()
    {
        Spriterenderer = GetComponent<SpriteRenderer>();

        hpcontrol = GetComponentInParent<HPcontrol>();
    }
    void Update()
    {
        if (hpcontrol.GetHp() <= 半血)
        {
            Spriterenderer.sprite = sprites;
        }


    }
}
