/*
 * Tests for a boss, pigs against a wall, a patrolling helicopter and a random box. Each test wires
 * a GameObject by hand with Level animations and fields, then steps frames and checks positions,
 * HP, texts and animator flags. The loops over many frames check bounds that must hold on every
 * frame, not just at one moment.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OtherTests : Game
{
    [Fact]
    public void Boss()
    {
        GameObject boss = new GameObject("Boss", typeof(AudioSource), typeof(Text));
        boss.tag = "Zombies";
        HPcontrol hp = boss.AddComponent<HPcontrol>();
        (hp.Hp, hp.maxHp) = (3000f, 5000f);
        Level.Animate(boss, Level.Clip("idle"), Level.Clip("move"), Level.Clip("roll"),
            Level.Event(Level.Clip("attack", 0.5f, WrapMode.Once), 0.3f, "Attack"));
        Boss1 script = boss.AddComponent<Boss1>();
        (script.text, script.plantLayer, script.normalSpeed) = (boss.GetComponent<Text>(), 1 << 8, 2f);
        var plants = new System.Collections.Generic.List<GameObject>();
        // Twenty 1000-HP plants in a grid: x from -0.6 to 2.4 and y from 0 down to -4.
        for (int row = 0; row < 5; row++)
        {
            for (int column = 0; column < 4; column++)
            {
                GameObject plant = Spawn(Level.Plant("Plant", 1000f), column - 0.6f, -row);
                plant.layer = 8;
                plants.Add(plant);
            }
        }
        Engine.Frame();
        Assert.Equal("3000/5000", script.text.text);
        Assert.Equal(new Vector2(2f, -2f), (Vector2)boss.transform.position);

        bool rolled = false;
        for (int i = 0; i < 1500; i++)
        {
            Engine.Frame();
            rolled |= boss.tag == "Untagged";
            // localScale.x may flip only while the boss is untagged, which the loop counts as
            // rolling; the boss must also stay within x -0.01 to 2.16 and y -4.11 to 0.01 on every
            // one of the 1500 frames.
            Assert.True(boss.tag == "Untagged" || boss.transform.localScale.x > 0f);
            Vector2 position = boss.transform.position;
            Assert.InRange(position.x, -0.01f, 2.16f);
            Assert.InRange(position.y, -4.11f, 0.01f);
        }
        Assert.True(rolled);
        Assert.Contains(plants, plant => plant.GetComponent<HPcontrol>().Hp < 1000f);
        // At least one plant must be hurt, and each plant's HP must stay a multiple of 10.
        Assert.All(plants, plant => Assert.Equal(0f, plant.GetComponent<HPcontrol>().Hp % 10f));
    }

    [Fact]
    public void PigsAndWalls()
    {
        Wall script = Wall(300f);
        GameObject wall = script.gameObject;

        GameObject pig = Engine.Prefab("Pig");
        Level.Circle(pig, 0.2f, true);
        pig.AddComponent<Rigidbody2D>().isKinematic = true;
        HPcontrol pigHp = pig.AddComponent<HPcontrol>();
        (pigHp.Hp, pigHp.dieTime) = (100f, 3f);
        Level.Animate(Level.Part("body", pig), Level.Clip("move"), Level.Clip("attack"));
        Pigs pigs = pig.AddComponent<Pigs>();
        (pigs.speed, pigs.duration) = (1f, 0.5f);
        GameObject flying = Spawn(pig, 2f, 0f);
        float low = 0f, high = 0f;
        // The pig, starting at x 2 with speed 1, must reach x 1 over 50 frames while bobbing
        // between 0.4 and 0.55 in y.
        for (int i = 0; i < 50; i++)
        {
            Engine.Frame();
            low = Mathf.Min(low, flying.transform.position.y);
            high = Mathf.Max(high, flying.transform.position.y);
        }
        Assert.Equal(1f, flying.transform.position.x, 1);
        Assert.InRange(high - low, 0.4f, 0.55f);
        // The 300-HP wall must read 200, then 100, at one-second steps, with its text and fill
        // updated; after the pig takes AddHp(100), the wall stays at 100.
        Engine.Run(1f);
        Assert.Equal(200f, script.Hp);
        Assert.Equal("栅栏血量200 / 300", script.hpText.text);
        Assert.Equal(2f / 3f, script.hpImg.fillAmount, 3);
        Engine.Run(1f);
        Assert.Equal(100f, script.Hp);
        flying.GetComponent<HPcontrol>().AddHp(100f);
        Engine.Run(2f);
        Assert.Equal(100f, script.Hp);
        script.AddHp(100f);
        Engine.Frame();
        Assert.False(wall);
    }

    [Fact]
    public void Helicopter()
    {
        GameObject helicopter = new GameObject("Helicopter");
        Level.Animate(helicopter, Level.Clip("move"), Level.Clip("idle"));
        Helicopter script = helicopter.AddComponent<Helicopter>();
        script.waitTime = 1f;
        float last = 0f, waited = 0f;
        int stops = 0;
        for (int i = 0; i < 1000; i++)
        {
            Engine.Frame();
            float y = helicopter.transform.position.y, step = Mathf.Abs(y - last);
            Assert.True(step < 0.041f);
            // The test counts each frame as 0.02 s; waited grows on still frames and resets on any
            // move.
            waited = step < 1e-5f ? waited + 0.02f : 0f;
            // True once per stop, on its 25th still frame: there y must round to a patrol point,
            // and idle must be set.
            if (Mathf.Abs(waited - 0.5f) < 0.001f)
            {
                Assert.Contains((float)System.Math.Round(y), script.patrolPoints);
                Assert.True(helicopter.GetComponent<Animator>().GetBool("idle"));
                stops++;
            }
            // A stop must not last beyond about waitTime, which is 1 s.
            Assert.True(waited < 1.05f);
            last = y;
            Assert.Equal(0f, helicopter.transform.position.x);
        }
        Assert.InRange(stops, 5, 20);
    }

    [Fact]
    public void RandomBox()
    {
        GameObject box = Engine.Prefab("Box");
        Level.Animate(box, Level.Event(Level.Event(Level.Clip("open", 1f, WrapMode.Once), 0.5f, "Generate"), 1f, "die"));
        RandomBox script = box.AddComponent<RandomBox>();
        GameObject plant = Level.Plant("Plant", 300f);
        Level.Part("leaf", plant).AddComponent<SpriteRenderer>();
        (script.prefabs, script.lizi, script.place) = (new[] { plant }, Level.Effect("Smoke"), box);
        GameObject placed = Spawn(box, 1f, 1f);
        // The box sits on lawn[1, 5]; the Generate event at 0.5 s must drop the plant there, and
        // the die event at 1 s must remove the box.
        placed.transform.SetParent(lawn[1, 5].transform);
        Engine.Run(0.48f);
        Assert.Equal(1, lawn[1, 5].transform.childCount);
        Engine.Frame();
        Assert.Equal(2, lawn[1, 5].transform.childCount);
        Transform dropped = lawn[1, 5].transform.GetChild(1);
        Assert.Equal(new Vector2(1f, 1f), (Vector2)dropped.position);
        Assert.All(dropped.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(1, r.sortingOrder));
        Assert.NotNull(GameObject.Find("Smoke(Clone)"));
        Engine.Run(0.52f);
        Assert.False(placed);
        Assert.Equal(1, lawn[1, 5].transform.childCount);
    }
}
