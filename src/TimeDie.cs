using UnityEngine;

public class TimeDie : MonoBehaviour
{
    public HPcontrol HPcontrol;
    public Animator Animator;
    // Start is called before the first frame update
    void Start()
    {
        HPcontrol = GetComponent<HPcontrol>();
        Animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Loses 0.25 per frame, so the rate depends on frame rate: at 60 fps that is 15 per
        // second.
        HPcontrol.AddHp(0.25f);
        if (HPcontrol.Hp <= 0)
        {
            HPcontrol.Die();
        }
    }
}
