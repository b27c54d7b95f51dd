/*
 * Swaps a sprite through two stages as the HP on this object or a parent drops, then spawns 粒子 and
 * removes itself. The thresholds are read as 半血 above 残血 above 没血. HP in (残血, 半血] shows
 * sprites[0], HP in (没血, 残血] shows sprites[1], and HP at or below 没血 ends it.
 */
using UnityEngine;

public class 防具 : MonoBehaviour
{
    public Sprite[] sprites;
    public SpriteRenderer Spriterenderer;

    public float 半血;
    public float 残血;
    public float 没血;

    public HPcontrol hpcontrol;
    public GameObject 粒子;



    void Start()
    {
        Spriterenderer = GetComponentInParent<SpriteRenderer>();

        hpcontrol=GetComponentInParent<HPcontrol>();
    }



    void Update()
    {
        if (hpcontrol.GetHp() <= 半血 && hpcontrol.GetHp() > 残血)
        {
            Spriterenderer.sprite = sprites[0];
        }else if(hpcontrol.GetHp() <= 残血 && hpcontrol.GetHp() > 没血)
        {
            Spriterenderer.sprite = sprites[1];
        }else if (hpcontrol.GetHp() <= 没血)
        {
            Instantiate(粒子, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}
