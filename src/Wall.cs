/*
 * Holds a fence's health. AddHp subtracts the given amount and destroys the object at zero or
 * below. Update writes the health text and starts UpdateHp, which sets hpImg to Hp/maxHp. UpdateHp
 * then lowers hpEffectImg by buffSpeed every half second until it drops below hpImg, then snaps it
 * to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Wall : MonoBehaviour
{
    public Image hpImg;
    public Image hpEffectImg;
    [SerializeField] float buffSpeed = 0.005f;
    public TextMeshProUGUI hpText;
    public float maxHp;
    public float Hp;


    // Start is called before the first frame update
    void Start()
    {
       
    }

    public float GetMaxHp()
    {
        return maxHp;
    }

    public float GetHp()
    {
        return Hp;
    }

    /// <summary>
    /// A positive argument lowers health: AddHp(30) on Hp 100 leaves 70.
    /// </summary>
    public void AddHp(float hp)
    {   
        Hp -= hp;
        if(Hp <= 0)
        {
            Die();
        }
    }

    void Die()
    {
        Destroy(gameObject);
    }
    void FixedUpdate()
    {
        
    }
    void Update()
    {

        hpText.text = "栅栏血量" + Hp.ToString() + " / " + maxHp.ToString();
        StartCoroutine(UpdateHp());
    }
        private IEnumerator UpdateHp()
    {
        hpImg.fillAmount = Hp / maxHp;

        while (hpEffectImg.fillAmount >= hpImg.fillAmount)
        {
            hpEffectImg.fillAmount -= buffSpeed;
            yield return new WaitForSeconds(0.5f);

        }
        if( hpEffectImg.fillAmount < hpImg.fillAmount)
        {
            hpEffectImg.fillAmount = hpImg.fillAmount;
        }
    }
}
