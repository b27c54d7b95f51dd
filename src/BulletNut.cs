/*
 * Spinning, bouncing projectile that turns at 360 degrees per second and removes itself after 10
 * seconds. It keeps its collider, so it can hit several zombies. Each Zombies-tagged trigger it
 * enters plays its sound and damages the target through HPcontrol, with Die at zero HP or less.
 * Each hit also turns its velocity to a new heading at unchanged speed.
 */
using UnityEngine;

public class BulletNut : MonoBehaviour 
{
    public float bulletDamage;

    private Rigidbody2D rb;
    private AudioSource audio;

    void Start() {
        rb = GetComponent<Rigidbody2D>();
        audio = GetComponent<AudioSource>();
        Destroy(gameObject, 10f);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Zombies") {
            audio.Play();

            collision.GetComponent<HPcontrol>().Highlight();
            collision.GetComponent<HPcontrol>().AddHp(bulletDamage);

            if (collision.GetComponent<HPcontrol>().GetHp() <= 0) {
                collision.GetComponent<HPcontrol>().Die();
            }

            float speed = rb.velocity.magnitude;

            Vector2 oldDirection = rb.velocity.normalized;
            float oldAngle = Mathf.Atan2(oldDirection.y, oldDirection.x) * Mathf.Rad2Deg;

            float newAngle = 0;
            // At 45° it turns to -90° and at -45° to 90°; any other heading gets 45° or -45° at
            // random. For example, a bullet at 0° leaves at ±45°.
            if (Mathf.Abs(oldAngle - 45) < 0.1f) {
                newAngle = -90;
            } else if (Mathf.Abs(oldAngle + 45) < 0.1f) {
                newAngle = 90;
            } else {
                newAngle = Random.value > 0.5f ? 45 : -45;
            }

            // Rotating by the difference of the two angles puts the old direction onto newAngle
            // while keeping its length.
            Vector2 newDirection = Quaternion.AngleAxis(newAngle - oldAngle,
                Vector3.forward) * oldDirection;
            rb.velocity = newDirection * speed;
        }
    }

    void Update() {
        transform.Rotate(Vector3.forward, 360 * Time.deltaTime);
    }
}
