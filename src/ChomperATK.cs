/*
 * When this object is enabled, kills the first zombie in range of the linked Chomper, or of the
 * TripleChomper if no Chomper is assigned. On the target's HPcontrol it clears hasHead, zeroes
 * dieTime and calls Die. The chosen list must hold at least one entry at enable time, or index 0
 * throws.
 */
using UnityEngine;

public class ChomperATK : MonoBehaviour
{
    public Chomper chomper; // 引用Chomper脚本
    public TripleChomper tripleChomper; // 引用TripleChomper脚本
    void OnEnable()
    {
        if (chomper != null)
        {
            // 对chomper中的敌人执行相应操作
            chomper.enemiesInRange[0].GetComponent<HPcontrol>().hasHead = false;
            chomper.enemiesInRange[0].GetComponent<HPcontrol>().dieTime = 0;
            chomper.enemiesInRange[0].GetComponent<HPcontrol>().Die();
        }
        else if (tripleChomper != null)
        {
            // 对tripleChomper中的敌人执行相应操作
            tripleChomper.enemiesInRange[0].GetComponent<HPcontrol>().hasHead = false;
            tripleChomper.enemiesInRange[0].GetComponent<HPcontrol>().dieTime = 0;
            tripleChomper.enemiesInRange[0].GetComponent<HPcontrol>().Die();
        }
    }
}
