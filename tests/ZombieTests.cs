/*
 * Tests for zombie behaviour, driven by fixtures inherited from Game: Spawn places prefabs built
 * by Level, Engine.Run and Engine.Frame advance simulated time, and Hp reads a health value. Each
 * test spawns zombies, plants, bullets or a wave spawner, runs the clock for set spans, then
 * checks positions, animator flags, health and whether objects still exist. AddHp is used as
 * damage throughout, and Assert.False on a GameObject passes once Unity has destroyed it. The
 * shared spawner field carries wave and death counts, and several tests rely on it starting fresh.
 */
using UnityEngine;
using Xunit;

public class ZombieTests : Game
{
    [Fact]
    public void ZombiesEat()
    {
        GameObject plant = Spawn(Level.Plant("Plant", 100f), 0f, 0f);
        GameObject zombie = Spawn(Level.Zombie<Zombies>(200f, 1f), 1.8f, 0f);
        // After 1.8 s the zombie has walked from x 1.8 to a stop between 0.5 and 0.65 and its
        // first bite has taken the 100 hp plant to 50.
        Engine.Run(1.8f);
        float stop = zombie.transform.position.x;
        Assert.InRange(stop, 0.5f, 0.65f);
        Assert.True(zombie.GetComponent<Animator>().GetBool("attack"));
        Assert.Equal(50f, Hp(plant));
        // A second bite one second later empties the plant, and the zombie must not move while it
        // eats.
        Engine.Run(1f);
        Assert.Equal(0f, Hp(plant));
        Assert.Equal(stop, zombie.transform.position.x);
        // The plant is gone 1.1 s after reaching 0, and half a second later the zombie has walked
        // on by more than 0.3.
        Engine.Run(1.1f);
        Assert.False(plant);
        Engine.Run(0.5f);
        Assert.True(zombie.transform.position.x < stop - 0.3f);
        Assert.True(zombie.GetComponent<Animator>().GetBool("move"));
    }

    [Fact]
    public void ZombiesKilledWhileTheyEatBiteNoMore()
    {
        GameObject plant = Spawn(Level.Plant("Plant", 2000f), 0f, 0f);
        foreach (GameObject prefab in new[] { Level.Zombie<Zombies>(200f, 1f), Level.Zombie<ZombiesShield>(200f, 1f) })
        {
            // dieTime is set on the prefab before spawning, so each spawned zombie lingers 3 s
            // after Die.
            prefab.GetComponent<HPcontrol>().dieTime = 3f;
            GameObject zombie = Spawn(prefab, 1f, 0f);
            Engine.Run(1f);
            float bitten = Hp(plant);
            Assert.True(bitten < 2000f);
            HPcontrol hp = zombie.GetComponent<HPcontrol>();
            // Dealing the full 200 and calling Die while the zombie is mid-bite must freeze the
            // plant's health at the bitten value for the whole 3.1 s death.
            hp.AddHp(200f);
            hp.Die();
            Engine.Run(3.1f);
            Assert.False(zombie);
            Assert.Equal(bitten, Hp(plant));
        }
    }

    [Fact]
    public void ZombiesBreakWalls()
    {
        foreach (GameObject prefab in new[] { Level.Zombie<Zombies>(200f, 1f), Level.Zombie<ZombiesShield>(200f, 1f) })
        {
            GameObject wall = Wall(100f).gameObject;
            GameObject zombie = Spawn(prefab, 1f, 0f);
            // 2.6 s is enough for a zombie starting at x 1 to reach and destroy the 100 hp wall
            // and start walking again.
            Engine.Run(2.6f);
            Assert.False(wall);
            Assert.True(zombie.GetComponent<Animator>().GetBool("move"));
            // The zombie is removed so the second prefab's run faces only its own wall.
            Object.Destroy(zombie);
        }
    }

    [Fact]
    public void SlowedAndDeadZombiesWalkAsTheyShould()
    {
        foreach (GameObject prefab in new[] { Level.Zombie<Zombies>(200f, 1f), Level.Zombie<ZombiesShield>(200f, 1f) })
        {
            GameObject zombie = Spawn(prefab, 3f, 0f);
            // One frame lets the zombie initialise before Slow is applied.
            Engine.Frame();
            HPcontrol hp = zombie.GetComponent<HPcontrol>();
            hp.Slow();
            Engine.Run(1f);
            // Slowed, the zombie covers only half a unit in one second, from 3 to 2.5, checked to
            // one decimal place.
            Assert.Equal(2.5f, zombie.transform.position.x, 1);
            Engine.Run(2.5f);
            Assert.False(hp.isSlowed);
            float x = zombie.transform.position.x;
            hp.AddHp(200f);
            hp.Die();
            Engine.Run(0.5f);
            // A dying zombie must hold its place and drop its collider until it is removed, about
            // 1.1 s after Die.
            Assert.Equal(x, zombie.transform.position.x, 1);
            Assert.False(zombie.GetComponent<Collider2D>().enabled);
            Engine.Run(0.6f);
            Assert.False(zombie);
        }
    }

    [Fact]
    public void DeathsCountOnceAndOnlyCharredOnesLeaveAsh()
    {
        GameObject zombie = Spawn(Level.Zombie<Zombies>(), 3f, 0f);
        Engine.Frame();
        HPcontrol hp = zombie.GetComponent<HPcontrol>();
        hp.Die();
        // Die is called twice on purpose and the death counter must still read 1.
        hp.Die();
        Assert.Equal(1, spawner.ZombieDieNumber);
        Assert.True(zombie.GetComponent<Animator>().GetBool("die"));
        Engine.Frame();
        // An ordinary death plays the die animation and leaves the body in place for at least the
        // next frame.
        Assert.True(zombie);

        GameObject charred = Spawn(Level.Zombie<Zombies>(), 2f, 1f);
        Engine.Frame();
        // The ash spawn point is read before death from the child named 生成灰.
        Vector2 place = charred.transform.Find("生成灰").position;
        charred.GetComponent<HPcontrol>().isCharred = true;
        charred.GetComponent<HPcontrol>().Die();
        Engine.Frame();
        // A charred zombie is destroyed within one frame and an Ash clone appears at that child's
        // position.
        Assert.False(charred);
        GameObject ash = GameObject.Find("Ash(Clone)");
        Assert.Equal(place, (Vector2)ash.transform.position);

        GameObject headless = Spawn(Level.Zombie<Zombies>(), 1f, 1f);
        Engine.Frame();
        HPcontrol noHead = headless.GetComponent<HPcontrol>();
        noHead.hasHead = false;
        noHead.dieTime = 0f;
        // Without a head and with dieTime 0 the die animation is skipped and the zombie is gone in
        // one frame; all three deaths count, giving 3.
        noHead.Die();
        Assert.False(headless.GetComponent<Animator>().GetBool("die"));
        Engine.Frame();
        Assert.False(headless);
        Assert.Equal(3, spawner.ZombieDieNumber);
    }

    [Fact]
    public void HoppingZombie()
    {
        GameObject zombie = Spawn(Level.Zombie<跳跳僵尸>(200f, 1f), 3f, 0f);
        Engine.Frame();
        bool left = false, back = false;
        for (int i = 0; i < 1500; i++)
        {
            float x = zombie.transform.position.x;
            Engine.Frame();
            float step = zombie.transform.position.x - x;
            // Every frame must move the zombie either 0.02 left or 0.01 right, and over 1500
            // frames both kinds of step must occur.
            left |= Mathf.Abs(step + 0.02f) < 1e-4f;
            back |= Mathf.Abs(step - 0.01f) < 1e-4f;
            Assert.True(Mathf.Abs(step + 0.02f) < 1e-4f || Mathf.Abs(step - 0.01f) < 1e-4f);
        }
        Assert.True(left && back);

        HPcontrol hp = zombie.GetComponent<HPcontrol>();
        hp.slowTime = 100f;
        hp.Slow();
        float before = zombie.transform.position.x;
        // A long slow makes the hopper cover exactly 3 units in 6 s, checked to two decimals.
        Engine.Run(6f);
        Assert.Equal(before - 3f, zombie.transform.position.x, 2);
        hp.AddHp(200f);
        Engine.Frame();
        before = zombie.transform.position.x;
        Engine.Run(1f);
        // After 200 damage the dead hopper stays still with its collider off.
        Assert.Equal(before, zombie.transform.position.x);
        Assert.False(zombie.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void DamageLooks()
    {
        Sprite half = new Sprite(), worn = new Sprite(), damaged = new Sprite();
        GameObject body = Level.Plant("Body", 200f);
        GameObject armour = Level.Part("armour", body);
        armour.AddComponent<SpriteRenderer>();
        防具 looks = armour.AddComponent<防具>();
        looks.sprites = new[] { half, worn };
        (looks.半血, looks.残血, looks.没血, looks.粒子) = (150f, 100f, 50f, Level.Effect("Armour effect"));
        GameObject head = Level.Part("head", body);
        head.AddComponent<SpriteRenderer>();
        变换 swap = head.AddComponent<变换>();
        (swap.sprites, swap.半血) = (damaged, 100f);
        掉落 drop = Level.Part("arm", body).AddComponent<掉落>();
        (drop.没血, drop.粒子) = (100f, Level.Effect("Arm effect"));
        Level.Part("hat", body).AddComponent<NoHpDestroy>().半血 = 100f;
        GameObject zombie = Spawn(body, 0f, 0f);
        HPcontrol hp = zombie.GetComponent<HPcontrol>();
        Engine.Frame();
        Assert.Equal(4, zombie.transform.childCount);

        // Body health goes 200, 140, 90, 40. At 140, below the armour's 150 mark, the armour shows
        // the first sprite while the head keeps none.
        hp.AddHp(60f);
        Engine.Frame();
        SpriteRenderer armourSprite = zombie.transform.Find("armour").GetComponent<SpriteRenderer>();
        Assert.Same(half, armourSprite.sprite);
        Assert.Null(zombie.transform.Find("head").GetComponent<SpriteRenderer>().sprite);

        // At 90, below 100, the armour shows the second sprite, the head swaps to damaged, and the
        // arm and hat parts are removed, leaving 2 children; the arm leaves its effect behind.
        hp.AddHp(50f);
        Engine.Frame();
        Assert.Same(worn, armourSprite.sprite);
        Assert.Same(damaged, zombie.transform.Find("head").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(2, zombie.transform.childCount);
        Assert.NotNull(GameObject.Find("Arm effect(Clone)"));

        // At 40, below the armour's 50 mark, the armour part is removed and spawns its effect.
        hp.AddHp(50f);
        Engine.Frame();
        Assert.Null(zombie.transform.Find("armour"));
        Assert.NotNull(GameObject.Find("Armour effect(Clone)"));

        GameObject wilting = Level.Plant("Wilting", 1f);
        wilting.AddComponent<TimeDie>();
        GameObject timed = Spawn(wilting, 2f, 0f);
        timed.GetComponent<HPcontrol>().dieTime = 0f;
        // With TimeDie the 1 hp plant drains to 0.25 within 0.06 s and, with dieTime 0, is gone
        // one frame later.
        Engine.Run(0.06f);
        Assert.Equal(0.25f, Hp(timed));
        Engine.Frame();
        Assert.False(timed);
    }

    [Fact]
    public void ZombieFire()
    {
        GameObject plant = Spawn(Level.Plant("Plant", 300f), 0f, 0f);
        GameObject shot = Level.Bullet<BulletZombie>("Zombie shot", 40f);
        GameObject bullet = Spawn(shot, 2f, 0f);
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-5f, 0f);
        // The zombie bullet, fired from x 2 at 5 units per second, hits the plant within 0.5 s for
        // 40 damage (300 to 260) and is destroyed.
        Engine.Run(0.5f);
        Assert.Equal(260f, Hp(plant));
        Assert.False(bullet);

        GameObject flame = Engine.Prefab("Flame");
        flame.AddComponent<BoxCollider2D>().isTrigger = true;
        flame.AddComponent<Rigidbody2D>().isKinematic = true;
        flame.AddComponent<喷火>();
        Spawn(flame, 0.5f, 0f);
        // The flame deals nothing for the first 0.48 s, then 100 by 0.54 s and another 100 half a
        // second later, so it hits about every 0.5 s.
        Engine.Run(0.48f);
        Assert.Equal(260f, Hp(plant));
        Engine.Run(0.06f);
        Assert.Equal(160f, Hp(plant));
        Engine.Run(0.5f);
        Assert.Equal(60f, Hp(plant));
    }

    [Fact]
    public void WavesAndFlag()
    {
        GameObject zombie = Level.Zombie<Zombies>(200f, 0f);
        spawner.waveDatas = new[] { Level.Wave(zombie, 0, 0, 1), Level.Wave(zombie, 0, 1, 1) };
        spawner.startDelay = 16f;
        spawner.spawnInterval = 1f;
        FlagManager flag = Level.Flag();
        // The flag panel stays hidden through 15 s and shows on the next frame.
        Engine.Run(15f);
        Assert.False(flag.全部.activeSelf);
        Engine.Frame();
        Assert.True(flag.全部.activeSelf);
        Engine.Run(1f);
        GameObject first = GameObject.FindGameObjectsWithTag("Zombies")[0];
        // The first zombie appears at (5.5, 0); totalZombies counts all three zombies across both
        // waves.
        Assert.Equal(new Vector2(5.5f, 0f), (Vector2)first.transform.position);
        Assert.Equal(0, spawner.waveIndex);
        Assert.Equal(3, spawner.totalZombies);
        Engine.Run(3f);
        Assert.Equal(1f, flag.progress.GetComponent<UnityEngine.UI.Image>().fillAmount, 1);
        Assert.Equal(1, spawner.ZombieCurrent);

        // Killing the only living zombie advances waveIndex to the second wave, which brings two
        // more.
        Kill(first);
        Engine.Run(0.1f);
        Assert.Equal(1, spawner.waveIndex);
        Assert.Equal(2, spawner.ZombieCurrent);
        Engine.Run(1f);
        GameObject[] last = GameObject.FindGameObjectsWithTag("Zombies");
        Assert.Equal(2, last.Length);
        Kill(last[0]);
        Engine.Frame();
        // The raised flag shows only once the last zombie dies, replacing the plain flag, and all
        // three deaths are counted.
        Assert.False(flag.旗子升起来.activeSelf);
        Kill(last[1]);
        Engine.Frame();
        Assert.True(flag.旗子升起来.activeSelf);
        Assert.False(flag.旗子.activeSelf);
        Assert.Equal(3, spawner.ZombieDieNumber);
    }

    [Fact]
    public void FlagOfASingleWaveIsFull()
    {
        spawner.waveDatas = new[] { Level.Wave(Level.Zombie<Zombies>(200f, 0f), 0, 1) };
        FlagManager flag = Level.Flag();
        Engine.Run(3f);
        // With a single wave the progress bar must read full after 3 s.
        Assert.Equal(1f, flag.progress.GetComponent<UnityEngine.UI.Image>().fillAmount, 1);
    }

    /// <summary>
    /// Deals the zombie's full current health as damage, then calls Die twice to exercise the guard
    /// against double counting.
    /// </summary>
    static void Kill(GameObject zombie)
    {
        HPcontrol hp = zombie.GetComponent<HPcontrol>();
        hp.AddHp(hp.Hp);
        hp.Die();
        hp.Die();
    }
}
