/*
 * Each frame, sets 占有 true while this object has any child transform, otherwise false.
 */
using UnityEngine;

public class Square : MonoBehaviour
{
    public bool 占有;
    public int 层数;

    void Update()
    {
        if (transform.childCount > 0)
        {
            占有 = true;
        }
        else
        {
            占有 = false;
        }
    }
}
