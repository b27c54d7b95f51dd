/*
 * Each time this component is enabled, spawns the zidan prefab at the shoot point and launches it
 * in an arc toward the collider centre of the first entry in peathrower.enemiesInRange. The launch
 * velocity is also stored on peathrower. If the spawned object carries Peascodbullet or
 * Lightningarrow, it is handed the target transform and the aim point.
 */
using UnityEngine;

public class ThrowerAtk : MonoBehaviour
{
    public GameObject zidan;//要扔出去的炸弹
    public GameObject shoot;//发射的点
    public Peathrower peathrower;
    private void OnEnable()
    {
        GameObject xg;//i刷新的炸弹
        xg = Instantiate(zidan, shoot.transform.position, Quaternion.identity);//刷出炸弹
        //获取炸弹的刚体
        Rigidbody2D xgg = xg.GetComponent<Rigidbody2D>();
        // 获取目标 Collider2D 并稍微调整目标位置使其更接近目标中心
        Collider2D zombieCollider = peathrower.enemiesInRange[0].GetComponent<Collider2D>();
        if (zombieCollider == null)
        {
            Destroy(gameObject);
            return;
        }
        //目标的位置
        Vector3 zombieTargetPosition = zombieCollider.bounds.center;
        //计算子弹应该等于的水平速度和垂直速度
         Vector2 direction = zombieTargetPosition- shoot.transform.position;
        float qw = Mathf.Atan2(direction.y, direction.x);
        // Angles whose magnitude is below 1 are replaced, while larger angles pass through
        // unchanged: for example 0.3 becomes 1 and then 89, and -0.3 becomes -1 and then 89.
        if (Mathf.Abs(qw)<1.0f&& qw <= 0f)
        {
            qw = 1.0f * Mathf.Sign(qw);
            qw = 90 + qw;
        }else if (Mathf.Abs(qw) < 1.0f && qw > 0f)
        {
            qw = 1.0f * Mathf.Sign(qw);
            qw = 90 - qw;
        }
        float d = Vector2.Distance(zombieTargetPosition, shoot.transform.position);//两点之间的距离

        float offsetX = Mathf.Abs(zombieTargetPosition.x - shoot.transform.position.x);//x坐标的差值
        float offsetY = Mathf.Abs(zombieTargetPosition.y - shoot.transform.position.y);//Y坐标的差值
        float y = Mathf.Min(offsetY, 0.5f);
        float t = Mathf.Sqrt(d * Physics2D.gravity.magnitude / Mathf.Abs(Mathf.Sin(2 * qw)));

        // The x component subtracts 1 from t, and the y component subtracts y, which is the
        // vertical gap capped at 0.5.
        peathrower.velocity = new Vector2(Mathf.Cos(qw / 2) * (t - 1f), Mathf.Sin(qw / 2) * (t - y));
        //子弹移动速度方向
        xgg.velocity = new Vector2(peathrower.velocity.x, peathrower.velocity.y);
        if (xg.GetComponent<Peascodbullet>()!=null)
        {
            xg.GetComponent<Peascodbullet>().SetTarget(zombieCollider.transform, zombieTargetPosition);
        }else if (xg.GetComponent<Lightningarrow>() != null)
        {
            xg.GetComponent<Lightningarrow>().SetTarget(zombieCollider.transform, zombieTargetPosition);
        }
        if (peathrower.enemiesInRange[0] == null)
        {
            Destroy(gameObject);
        }
        
    }
}
