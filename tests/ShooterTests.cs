/*
 * Tests for shooting plants and their bullets: peas, burst, snow and ice shots, lobbed pods, the
 * lightning arrow and bouncing nuts. Bullets come from Level.Bullet with a damage figure and are
 * counted by the Bullet tag. This file's Zombie helper makes standing zombies, so hits depend only
 * on where the shots fly. The checks cover HP totals, velocities, parenting and which objects
 * remain.
 */
using UnityEngine;
using Xunit;

public class ShooterTests : Game
{
    static GameObject Zombie(float x, float y = 0f, float hp = 200f) => Spawn(Level.Zombie<Zombies>(hp, 0f), x, y);

    [Fact]
    public void PeaShooting()
    {
        GameObject pea = Level.Bullet<Bullet>("Pea", 20f);
        GameObject shooter = Spawn(Level.Peashooter(pea), 0f, 0f);
        shooter.GetComponent<SpriteRenderer>().sortingOrder = 3;
        GameObject zombie = Zombie(3f), behind = Zombie(3.05f);
        Engine.Run(0.8f);
        GameObject shot = GameObject.FindGameObjectsWithTag("Bullet")[0];
        // The bullet's sorting order must be the shooter's 3 plus 50.
        Assert.Equal(53, shot.GetComponent<SpriteRenderer>().sortingOrder);
        Engine.Run(0.6f);
        Assert.False(shot);
        // 380 of 400 must be left: a single 20-damage pea hits only one of the two overlapping
        // zombies.
        Assert.Equal(380f, Hp(zombie) + Hp(behind));
        Assert.NotNull(GameObject.Find("Pea effect(Clone)"));

        GameObject burst = Level.Bullet<BulletPea>("Burst", 20f);
        burst.GetComponent<BulletPea>().bulletPrefab = Level.Bullet<Bullet>("Mini", 5f);
        GameObject snow = Level.Bullet<BulletSnow>("Snow", 20f);
        GameObject ice = Level.Bullet<BulletIce>("Ice", 20f);
        ice.GetComponent<BulletIce>().冰雕 = Level.Effect("Statue");
        GameObject[] zombies = { Zombie(2f, 1f), Zombie(2f, -1f), Zombie(2f, -2f, 520f) };
        Spawn(burst, 1.62f, 1f);
        Spawn(snow, 1.6f, -1f).GetComponent<Rigidbody2D>().velocity = new Vector2(5f, 0f);
        Spawn(ice, 1.6f, -2f).GetComponent<Rigidbody2D>().velocity = new Vector2(5f, 0f);
        Engine.Frame();
        // After one frame, eight Bullet-tagged objects must exist; snow must slow its target and
        // deal 20, and ice must destroy the 520-HP zombie at once, leaving a Statue.
        Assert.Equal(8, GameObject.FindGameObjectsWithTag("Bullet").Length);
        Assert.True(zombies[1].GetComponent<HPcontrol>().isSlowed);
        Assert.Equal(180f, Hp(zombies[1]));
        Assert.False(zombies[2]);
        Assert.NotNull(GameObject.Find("Statue(Clone)"));
        Engine.Frame();
        // The burst's row must lose 60 by the second frame.
        Assert.Equal(140f, Hp(zombies[0]));
    }

    [Fact]
    public void SnowAttackFiresItsSecondBulletAboutOneTimeInSeven()
    {
        GameObject first = Level.Bullet<Bullet>("Snow", 20f), second = Level.Bullet<Bullet>("Ice", 20f);
        second.tag = "Ice";
        GameObject attack = new GameObject("attack");
        SnowAttack snowAttack = attack.AddComponent<SnowAttack>();
        (snowAttack.zidan, snowAttack.zidan2, snowAttack.shoot) = (first, second, attack);
        snowAttack.sprite = attack.AddComponent<SpriteRenderer>();
        Engine.Frame();
        // The first frame and the 199 re-enables make 200 shots, each one of the two bullets; the
        // range 15 to 45 brackets 200 / 7, which is about 29.
        for (int i = 0; i < 199; i++)
        {
            attack.SetActive(false);
            attack.SetActive(true);
        }
        int seconds = GameObject.FindGameObjectsWithTag("Ice").Length;
        Assert.Equal(200, seconds + GameObject.FindGameObjectsWithTag("Bullet").Length);
        Assert.InRange(seconds, 15, 45);
        Engine.Frame();
        Assert.Equal(new Vector2(3.5f, 0f), GameObject.FindGameObjectsWithTag("Ice")[0].GetComponent<Rigidbody2D>().velocity);
    }

    /// <summary>
    /// Builds a Peathrower whose attack child fires from a part 0.3 above it; the shot's
    /// gravityScale of 1 makes it arc.
    /// </summary>
    static GameObject Thrower(GameObject shot)
    {
        GameObject plant = Level.Plant("Peathrower", 300f);
        Level.Animate(plant, Level.Clip("idle"), Level.Pulse("attack", 1f, "ThrowerAtk", 0.5f, 0.55f));
        Peathrower thrower = plant.AddComponent<Peathrower>();
        GameObject attack = Level.Part("ThrowerAtk", plant);
        attack.SetActive(false);
        ThrowerAtk throwerAtk = attack.AddComponent<ThrowerAtk>();
        (throwerAtk.zidan, throwerAtk.shoot, throwerAtk.peathrower) = (shot, Level.Part("shoot", plant, 0f, 0.3f), thrower);
        shot.GetComponent<Rigidbody2D>().gravityScale = 1f;
        return plant;
    }

    [Fact]
    public void Lobbing()
    {
        GameObject shot = Level.Bullet<Peascodbullet>("Peascod", 100f);
        Spawn(Thrower(shot), -4f, 0f);
        GameObject behind = Zombie(-5f), other = Zombie(-1f, 1f), near = Zombie(-2f), far = Zombie(-1.2f);
        GameObject plant = Spawn(Level.Plant("Plant", 50f), -1.5f, 0.3f);
        Engine.Run(0.52f);
        Peathrower thrower = Object.FindObjectOfType<Peathrower>();
        // Only near and far, ahead in the thrower's row, may count as in range, in that order;
        // behind at -5 and other at y 1 must not.
        Assert.Equal(new[] { near, far }, thrower.enemiesInRange);
        Engine.Run(0.8f);
        // Each in-range zombie must lose 100 and the others none, and the 50-HP plant between them
        // must be destroyed.
        Assert.Equal(100f, Hp(near));
        Assert.Equal(100f, Hp(far));
        Assert.Equal(400f, Hp(behind) + Hp(other));
        Assert.False(plant);
        Assert.False(GameObject.Find("Peascod(Clone)"));
    }

    [Fact]
    public void LightningarrowSticksToItsTargetUntilItDies()
    {
        GameObject target = Zombie(2f, 0f, 90f), passer = Zombie(1f);
        GameObject arrow = Spawn(Level.Bullet<Lightningarrow>("Arrow", 20f), 0f, 0f);
        arrow.GetComponent<Lightningarrow>().SetTarget(target.transform, target.transform.position);
        arrow.GetComponent<Rigidbody2D>().velocity = new Vector2(5f, 0f);
        // By 0.44 s the arrow must have passed the passer untouched, stuck to its target and dealt
        // 20; by 1.24 s the target must be at -10, which is 80 more taken while the arrow is
        // stuck.
        Engine.Run(0.44f);
        Assert.Equal(200f, Hp(passer));
        Assert.Same(target.transform, arrow.transform.parent);
        Assert.Equal(70f, Hp(target));
        Engine.Run(0.8f);
        Assert.Equal(-10f, Hp(target));
        Engine.Run(1f);
        Assert.False(arrow);
        Assert.False(target);
    }

    static GameObject Nut()
    {
        GameObject nut = Level.Bullet<BulletNut>("Nut", 30f);
        nut.AddComponent<AudioSource>();
        return nut;
    }

    [Fact]
    public void NutCannon()
    {
        GameObject cannon = Level.Plant("NutConnon", 300f);
        BoxCollider2D range = cannon.AddComponent<BoxCollider2D>();
        (range.isTrigger, range.size, range.offset) = (true, new Vector2(6f, 0.4f), new Vector2(3f, 0f));
        Level.Animate(cannon, Level.Clip("idle"), Level.Pulse("attack", 1f, "NutAtk", 0.5f, 0.55f));
        cannon.AddComponent<NutConnon>().attackRate = 1f;
        GameObject attack = Level.Part("NutAtk", cannon);
        attack.SetActive(false);
        NutAtk nutAtk = attack.AddComponent<NutAtk>();
        (nutAtk.zidan, nutAtk.shoot, nutAtk.speed) = (Nut(), attack, 5f);
        Spawn(cannon, 0f, 0f);
        GameObject zombie = Zombie(2f);
        Engine.Run(0.54f);
        GameObject nut = GameObject.FindGameObjectsWithTag("Bullet")[0];
        Engine.Run(0.34f);
        Assert.Equal(170f, Hp(zombie));
        Vector2 velocity = nut.GetComponent<Rigidbody2D>().velocity;
        // After the hit, the nut must fly at 5 units a second at 45 degrees either way, and its x
        // axis must have turned more than about 25.8 degrees, since cos 25.8° is 0.9.
        Assert.Equal(45f, Mathf.Abs(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg), 1);
        Assert.Equal(5f, velocity.magnitude, 2);
        Assert.True((nut.transform.rotation * new Vector3(1f, 0f)).x < 0.9f);
        Engine.Run(10f);
        Assert.False(nut);
    }

    [Fact]
    public void BulletNutBouncesOffAtTheAnglesItsRuleGives()
    {
        foreach ((float inAngle, float outAngle) in new[] { (45f, -90f), (-45f, 90f) })
        {
            GameObject zombie = Zombie(1f, inAngle / 45f * 2f);
            // In the 45° case, the zombie is at (1, 2) and the nut at (0, 1) moving (3, 3)
            // straight at it; after the hit, the velocity must point at -90°. The -45° case
            // mirrors this at y -2.
            GameObject nut = Spawn(Nut(), 0f, zombie.transform.position.y - 1f * Mathf.Sign(inAngle));
            nut.GetComponent<Rigidbody2D>().velocity = new Vector2(3f, 3f * Mathf.Sign(inAngle));
            Engine.Run(0.3f);
            Vector2 velocity = nut.GetComponent<Rigidbody2D>().velocity;
            Assert.Equal(outAngle, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, 1);
        }
    }

    [Fact]
    public void Nuts()
    {
        GameObject nut = Level.Plant("Nut", 300f);
        Nut script = nut.AddComponent<Nut>();
        script.animator = Level.Animate(nut, Level.Clip("idle"), Level.Clip("attack"));
        nut.AddComponent<反弹坚果>();
        GameObject placed = Spawn(nut, 0f, 0f);
        GameObject zombie = Spawn(Level.Zombie<Zombies>(200f, 1f), 1f, 0f);
        // Within 1 s the walking zombie must reach the nut, whose attack flag is then set, and the
        // nut must have lost 50.
        Engine.Run(1f);
        Assert.True(placed.GetComponent<Animator>().GetBool("attack"));
        Assert.Equal(250f, Hp(placed));
        zombie.transform.position = new Vector3(3f, 0f);
        Engine.Frame();
        Assert.True(placed.GetComponent<Animator>().GetBool("idle"));
        Assert.False(placed.GetComponent<Animator>().GetBool("attack"));

        GameObject bullet = Spawn(Level.Bullet<Bullet>("Pea", 20f), 0.45f, 0f);
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-5f, 2f);
        Engine.Frame();
        // A pea at 0.45 moving (-5, 2) must bounce off with its x velocity reversed, and the nut
        // must take its 20 damage.
        Assert.Equal(new Vector2(5f, 2f), bullet.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(230f, Hp(placed));
    }
}
