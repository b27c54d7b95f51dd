/*
 * Tests for plants and devices that kill zombies outright: chompers, cherry bomb, potato fortress
 * and mine, suicide bomb, cannon and elbow strike. Each test builds its prefab with Level helpers
 * and spawns it and some zombies at fixed points. It then advances time with Engine.Run or
 * Engine.Frame and checks HP, state fields and which objects remain. Assert.False on a GameObject
 * uses Unity's bool conversion, which is false once the object is destroyed.
 */
using UnityEngine;
using Xunit;

public class BombTests : Game
{
    static GameObject Zombie(float x, float y = 0f, float hp = 200f, float speed = 0f) => Spawn(Level.Zombie<Zombies>(hp, speed), x, y);

    /// <summary>
    /// Curve from 1 - value at time 0 to value at the given time: Key(0.4f, 1f) climbs from 0 to 1
    /// over 0.4 s, and Key(0.4f, 0f) falls from 1 to 0.
    /// </summary>
    static AnimationCurve Key(float time, float value) => new AnimationCurve(new Keyframe(0f, 1f - value), new Keyframe(time, value));

    /// <summary>
    /// Builds a Chomper or TripleChomper prefab whose trigger box, 1.5 by 0.4 at offset 0.75, spans
    /// x 0 to 1.5 ahead of the plant. The attack clip raises T's charge to 1, and the swallow clip
    /// lowers it to 0 and fires "swallow" at 0.5 s.
    /// </summary>
    static GameObject ChomperPrefab<T>() where T : MonoBehaviour
    {
        GameObject plant = Level.Plant(typeof(T).Name, 300f);
        BoxCollider2D range = plant.AddComponent<BoxCollider2D>();
        (range.isTrigger, range.size, range.offset) = (true, new Vector2(1.5f, 0.4f), new Vector2(0.75f, 0f));
        AnimationClip attack = Level.Pulse("attack", 0.5f, "ChomperATK", 0.2f, 0.25f);
        attack.wrapMode = WrapMode.Once;
        attack.SetCurve("", typeof(T), "charge", Key(0.4f, 1f));
        AnimationClip swallow = Level.Event(Level.Clip("swallow", 0.5f, WrapMode.Once), 0.5f, "swallow");
        swallow.SetCurve("", typeof(T), "charge", Key(0.4f, 0f));
        Level.Animate(plant, Level.Clip("idle"), attack, swallow);
        T chomper = plant.AddComponent<T>();
        GameObject bite = Level.Part("ChomperATK", plant);
        bite.SetActive(false);
        ChomperATK chomperAtk = bite.AddComponent<ChomperATK>();
        // The as casts leave exactly one of these two links set and the other null, depending on
        // T.
        chomperAtk.chomper = chomper as Chomper;
        chomperAtk.tripleChomper = chomper as TripleChomper;
        return plant;
    }

    [Fact]
    public void Chompers()
    {
        GameObject placed = Spawn(ChomperPrefab<Chomper>(), 0f, 0f);
        Chomper chomper = placed.GetComponent<Chomper>();
        chomper.attackRate = 2f;
        GameObject first = Zombie(1.2f, 0f, 5000f), second = Zombie(2.5f, 0f, 5000f, 1f);
        // first, at 1.2, is in reach from the start and, despite 5000 HP, must be gone within 0.3
        // s; by 0.8 s the chomper is charged and in Jaw.
        Engine.Run(0.3f);
        Assert.False(first);
        Assert.Equal(1, spawner.ZombieDieNumber);
        Engine.Run(0.5f);
        Assert.True(chomper.charge);
        Assert.Equal(Chomper.State.Jaw, chomper.currentState);
        Assert.True(placed.GetComponent<Animator>().GetBool("jaw"));
        // second, starting at 2.5, must survive to 2.3 s and be gone by 3.5 s, leaving the chomper
        // in Jaw again.
        Engine.Run(1.5f);
        Assert.True(second);
        Engine.Run(1.2f);
        Assert.False(second);
        Assert.Equal(Chomper.State.Jaw, chomper.currentState);

        GameObject triplePrefab = ChomperPrefab<TripleChomper>();
        // Its idle clip clears charge, so the swallow ends when the attack clip hands back to it.
        triplePrefab.GetComponent<Animator>().runtimeAnimatorController.animationClips[0]
            .SetCurve("", typeof(TripleChomper), "charge", new AnimationCurve(new Keyframe(0f, 0f)));
        GameObject triple = Spawn(triplePrefab, 0f, 1f);
        GameObject third = Zombie(1f, 1f, 5000f);
        var states = new System.Collections.Generic.List<TripleChomper.State>();
        for (int i = 0; i < 40; i++)
        {
            Engine.Frame();
            TripleChomper.State state = triple.GetComponent<TripleChomper>().currentState;
            // Keeps a state only when it differs from the last one kept, so the list must read
            // exactly Attack, Swallow, Idle, with no Jaw step.
            if (states.Count == 0 || states[^1] != state)
            {
                states.Add(state);
            }
        }
        Assert.False(third);
        Assert.Equal(new[] { TripleChomper.State.Attack, TripleChomper.State.Swallow, TripleChomper.State.Idle }, states);
    }

    [Fact]
    public void CherryBomb()
    {
        GameObject pea = Level.Bullet<Bullet>("Pea", 20f);
        Planted planted = Level.Planted(150, Level.Card(Level.Cherrybomb(pea), 150, 20f));
        GameObject near = Zombie(1.4f, 0f, 1000f), tough = Zombie(-1f, 0.5f, 2000f), far = Zombie(2f, 0f, 1000f);
        Engine.Run(3.04f);
        Engine.Click(planted.toggleCooldownsList[0].toggle);
        Click(0f, 0f);
        // The blast lands between 0.48 s and the next frame: near at 1.4 dies, tough at (-1, 0.5)
        // loses 1800 of its 2000, and far at x 2 is out of reach.
        Engine.Run(0.48f);
        Assert.True(near);
        Engine.Frame();
        Assert.False(near);
        Assert.NotNull(GameObject.Find("Ash(Clone)"));
        Assert.Equal(200f, Hp(tough));
        Assert.Equal(1000f, Hp(far));
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Bullet").Length);
        Engine.Frame();
        // lawn[2, 4] is the square at the origin, and the bomb must be gone from it.
        Assert.Equal(0, lawn[2, 4].transform.childCount);
    }

    [Fact]
    public void PotatoFortress()
    {
        GameObject fortress = Level.Plant("PotatoFortress", 300f);
        PotatoFortress script = fortress.AddComponent<PotatoFortress>();
        (script.prefab, script.detectionInterval, script.粒子) = (Level.Plant("Potato", 10f), 1f, Level.Effect("Blast"));
        GameObject placed = Spawn(fortress, 0f, 0f);
        placed.transform.SetParent(lawn[2, 4].transform);
        // Any square holding children must lie within 1.5 of the origin, and exactly one Potato
        // clone must exist, centred on its square with that square's 层数 as its sorting order.
        Engine.Run(1.02f);
        int spawned = 0;
        foreach (Square square in lawn)
        {
            foreach (Transform child in square.transform)
            {
                Assert.True(Vector2.Distance(square.transform.position, Vector2.zero) < 1.5f);
                if (child.name == "Potato(Clone)")
                {
                    Assert.Equal(square.层数, child.GetComponent<SpriteRenderer>().sortingOrder);
                    Assert.Equal((Vector2)square.transform.position, (Vector2)child.position);
                    spawned++;
                }
            }
        }
        Assert.Equal(1, spawned);

        GameObject near = Zombie(0.5f, 0f, 1500f), far = Zombie(1.2f);
        // After AddHp(300) on the 300-HP fortress, it must be gone within two frames, with near
        // losing 1000 of its 1500 and far, at 1.2, keeping its 200.
        placed.GetComponent<HPcontrol>().AddHp(300f);
        Engine.Frame();
        Engine.Frame();
        Assert.False(placed);
        Assert.Equal(500f, Hp(near));
        Assert.Equal(200f, Hp(far));
    }

    [Fact]
    public void PotatoMine()
    {
        GameObject mine = Level.Plant("Potatomine", 300f);
        mine.AddComponent<Potatomine>().armTime = 1f;
        mine.GetComponent<Potatomine>().粒子 = Level.Effect("Mash");
        GameObject placed = Spawn(mine, 0f, 0f), preview = Spawn(mine, 0f, 1f);
        preview.GetComponent<Potatomine>().enabled = false;
        GameObject first = Zombie(1f, 0f, 1000f, 1f), second = Zombie(-0.75f, 0f, 3000f), away = Zombie(-1f), onPreview = Zombie(1f, 1f, 200f, 1f);
        // The mine, armed after 1 s, must fire by 1.04 s: first dies, second at -0.75 loses 1800,
        // away at -1 is untouched, and the copy at (0, 1) with its script disabled never fires.
        Engine.Run(1f);
        Assert.Equal(1000f, Hp(first));
        Engine.Run(0.04f);
        Assert.False(placed);
        Assert.False(first);
        Assert.Equal(1200f, Hp(second));
        Assert.Equal(200f, Hp(away));
        Assert.NotNull(GameObject.Find("Mash(Clone)"));
        Engine.Run(1f);
        Assert.True(preview);
        Assert.Equal(200f, Hp(onPreview));
    }

    [Fact]
    public void SuicideBomb()
    {
        GameObject bomb = Level.Bullet<SuicideBomb>("Bomb", 0f);
        bomb.GetComponent<SuicideBomb>().explosionParticle = Level.Effect("Blast");
        GameObject target = Zombie(1f, 0f, 500f, 0.5f), beside = Zombie(1.1f, 0.1f);
        GameObject thrown = Spawn(bomb, 0f, 0f);
        thrown.GetComponent<Rigidbody2D>().velocity = new Vector2(5f, 0f);
        // Within 0.2 s the bomb must stick, becoming a child of the target; both must be gone by
        // 1.2 s while beside keeps its HP.
        Engine.Run(0.2f);
        Assert.Same(target.transform, thrown.transform.parent);
        Engine.Run(0.7f);
        Assert.True(target);
        Engine.Run(0.3f);
        Assert.False(target);
        Assert.False(thrown);
        Assert.NotNull(GameObject.Find("Ash(Clone)"));
        Assert.Equal(200f, Hp(beside));
    }

    [Fact]
    public void Cannon()
    {
        GameObject cannon = new GameObject("Cannon", typeof(BoxCollider2D));
        cannon.transform.position = new Vector3(-4f, 0f);
        Level.Animate(cannon, Level.Clip("ready"), Level.Clip("cd"));
        CannonController controller = cannon.AddComponent<CannonController>();
        controller.cooldownTime = 2f;
        controller.fireplace = cannon.transform;
        controller.aimPointPrefab = Level.Effect("Aim");
        controller.explosionEffect = Level.Effect("Blast");
        GameObject shell = Engine.Prefab("Shell");
        TrackingProjectile projectile = shell.AddComponent<TrackingProjectile>();
        projectile.Renderer = shell.AddComponent<SpriteRenderer>();
        projectile.explosionEffect2 = Level.Effect("Small blast");
        projectile.secondaryExplosionPoints = new[] { Level.Part("a", shell, -1f, 1f).transform, Level.Part("b", shell, 1f, 1f).transform,
            Level.Part("c", shell, -1f, -1f).transform, Level.Part("d", shell, 1f, -1f).transform, Level.Part("e", shell, 2f).transform };
        controller.trackingProjectilePrefab = shell;
        GameObject centre = Zombie(1f, 0f, 2000f), corner = Zombie(2f, 1f, 1000f), side = Zombie(3f, 0f, 1000f);

        // A click off the cannon gives no aim; after a click on the cannon, the aim point follows
        // the mouse to the origin, and a right click (button 1) removes it.
        Click(1f, 1f);
        Assert.Null(GameObject.Find("Aim(Clone)"));
        Click(-4f, 0f);
        Engine.MoveMouse(new Vector2(0f, 0f));
        Engine.Frame();
        Assert.Equal(Vector3.zero, GameObject.Find("Aim(Clone)").transform.position);
        Click(0f, 0f, 1);
        Engine.Frame();
        Assert.Null(GameObject.Find("Aim(Clone)"));

        // After a shot at (1, 0), a click on the cannon during its 2 s cooldown brings no aim; at
        // 2.1 s such a click brings the aim back.
        Click(-4f, 0f);
        Click(1f, 0f);
        Engine.Frame();
        Assert.Null(GameObject.Find("Aim(Clone)"));
        Click(-4f, 0f);
        Assert.Null(GameObject.Find("Aim(Clone)"));
        // centre must lose 1800 by 1 s; corner at (2, 1) loses its 600 only by 1.8 s, and side at
        // (3, 0) stays whole.
        Engine.Run(1f);
        Assert.Equal(200f, Hp(centre));
        Assert.NotNull(GameObject.Find("Blast(Clone)"));
        Assert.Equal(1000f, Hp(corner));
        Engine.Run(0.8f);
        Assert.Equal(400f, Hp(corner));
        Assert.Equal(1000f, Hp(side));
        Engine.Run(0.3f);
        Click(-4f, 0f);
        Assert.NotNull(GameObject.Find("Aim(Clone)"));
    }

    [Fact]
    public void ElbowStrike()
    {
        GameObject elbow = Engine.Prefab("Elbow");
        Level.Circle(elbow, 0.2f, true);
        elbow.AddComponent<Rigidbody2D>().isKinematic = true;
        elbow.AddComponent<深蓝肘击>();
        int pushed = 0;
        // Each of the eight zombies, in rows 2 apart, must lose 100 HP; the push count must be 1
        // to 7, so some zombies end up past x 0.3 and some do not.
        for (int row = 0; row < 8; row++)
        {
            GameObject zombie = Zombie(0f, row * 2f);
            zombie.GetComponent<Rigidbody2D>().isKinematic = false;
            zombie.GetComponent<Rigidbody2D>().gravityScale = 0f;
            Spawn(elbow, 0f, row * 2f);
            Engine.Run(0.1f);
            Assert.Equal(100f, Hp(zombie));
            pushed += zombie.transform.position.x > 0.3f ? 1 : 0;
        }
        Assert.InRange(pushed, 1, 7);
    }
}
