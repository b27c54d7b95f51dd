// The host's part: lays out one level in code as its scene would, with blank sprites and the clips the
// scripts need. The tests build their scenes from the same pieces.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Level
{
    public Planted planted;
    public 敌人生成 spawner;
    public FlagManager flag;
    /// <summary>
    /// Indexed [row, column], 5 by 9. Lawn puts square [r, c] at (c - 4, 2 - r), so [0, 0] is at
    /// (-4, 2) and [4, 8] is at (4, -2).
    /// </summary>
    public Square[,] squares;

    /// <summary>
    /// Each call makes a new, empty prefab that the scripts clone as an effect. Bullet names its
    /// own, for example "Pea effect" for the pea.
    /// </summary>
    public static GameObject Effect(string name) => Engine.Prefab(name);

    public static GameObject Part(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        // The part is parented before it is positioned, so x and y are offsets from the parent.
        // Part("shoot", plant, 0.3f, 0.1f) sits 0.3 right of and 0.1 above the plant. A part of a
        // prefab stays out of the scene with its parent.
        var part = new GameObject(name);
        part.transform.SetParent(parent.transform);
        part.transform.localPosition = new Vector3(x, y);
        return part;
    }

    /// <summary>
    /// The clip loops and lasts one second unless told otherwise; only the zombie's die clip is
    /// built with WrapMode.Once.
    /// </summary>
    public static AnimationClip Clip(string name, float length = 1f, WrapMode wrapMode = WrapMode.Loop)
        => new AnimationClip { name = name, length = length, wrapMode = wrapMode };

    /// <summary>A clip that sets the child at path active from on to off, as an attack clip fires a plant's attack.</summary>
    public static AnimationClip Pulse(string name, float length, string path, float on, float off)
    {
        AnimationClip clip = Clip(name, length);
        // With the Animator's stepped curve, the child is inactive before on, active from on until
        // off, and inactive after. Peashooter's attack clip (1.5 s, on 0.7, off 0.75) therefore
        // turns plantatk on for about 0.05 s of each loop. The path must match the child's name.
        clip.SetCurve(path, typeof(GameObject), "m_IsActive", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(on, 1f), new Keyframe(off, 0f)));
        return clip;
    }

    public static AnimationClip Event(AnimationClip clip, float time, string functionName)
    {
        // Returns the same clip so the call can sit inside Animate. The zombie's attack clip uses
        // it to send Attack half a second into each loop.
        clip.AddEvent(new AnimationEvent { time = time, functionName = functionName });
        return clip;
    }

    public static Animator Animate(GameObject gameObject, params AnimationClip[] clips)
    {
        // Clip order matters: the Animator starts on the first clip and falls back to it when a
        // Once clip ends with its bool off, so each prefab lists idle or move first.
        var animator = gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController(clips);
        return animator;
    }

    public static CircleCollider2D Circle(GameObject gameObject, float radius, bool isTrigger = false)
    {
        var circle = gameObject.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = isTrigger;
        return circle;
    }

    /// <summary>A plant prefab: tagged Plant, a sprite, a body circle and its HP.</summary>
    public static GameObject Plant(string name, float hp)
    {
        // Built on Engine.Prefab, so the plant itself stays out of the scene and only its clones
        // take part.
        GameObject plant = Engine.Prefab(name);
        plant.tag = "Plant";
        plant.AddComponent<SpriteRenderer>();
        Circle(plant, 0.4f);
        HPcontrol hpcontrol = plant.AddComponent<HPcontrol>();
        // Hp and maxHp start equal, for example 300 for each of the three plants that Build makes.
        hpcontrol.Hp = hpcontrol.maxHp = hp;
        return plant;
    }

    /// <summary>A bullet prefab: tagged Bullet, flying straight on its Rigidbody2D.</summary>
    public static GameObject Bullet<T>(string name, float damage) where T : MonoBehaviour
    {
        GameObject bullet = Engine.Prefab(name);
        bullet.tag = "Bullet";
        bullet.AddComponent<SpriteRenderer>();
        Circle(bullet, 0.1f, true);
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0f;
        T script = bullet.AddComponent<T>();
        // Both fields are found by name, and ?. skips a T that lacks one. A found field whose type
        // is neither float nor GameObject would make SetValue throw.
        typeof(T).GetField("bulletDamage")?.SetValue(script, damage);
        typeof(T).GetField("粒子")?.SetValue(script, Effect(name + " effect"));
        return bullet;
    }

    public static GameObject Sun(int value)
    {
        GameObject sun = Engine.Prefab("Sun");
        sun.AddComponent<SpriteRenderer>();
        // numbers is public, so Engine.Clone copies it to every clone of this prefab.
        sun.AddComponent<Sun>().numbers = value;
        return sun;
    }

    public static GameObject Sunflower()
    {
        GameObject plant = Plant("Sunflower", 300f);
        Animate(plant, Clip("idle"));
        Sunflower sunflower = plant.AddComponent<Sunflower>();
        sunflower.renderer = plant.GetComponent<SpriteRenderer>();
        sunflower.productionInterval = 10f;
        sunflower.flowersunPrefabs = new[] { Sun(25), Sun(50), Sun(75), Sun(100), Sun(150) };
        return plant;
    }

    public static GameObject Peashooter(GameObject pea)
    {
        GameObject plant = Plant("Peashooter", 300f);
        BoxCollider2D range = plant.AddComponent<BoxCollider2D>();
        range.isTrigger = true;
        range.size = new Vector2(10f, 0.4f);
        // A trigger 10 wide and 0.4 high, offset 5 to the right, covers the plant's row from its
        // centre to 10 units ahead. A plant in column 0 (x -4) reaches x 6, past the spawn points
        // at 5.5.
        range.offset = new Vector2(5f, 0f);
        Animate(plant, Clip("idle"), Pulse("attack", 1.5f, "plantatk", 0.7f, 0.75f));
        plant.AddComponent<Peashooter>();
        // The name must equal the Pulse path "plantatk", since the Animator finds the child by
        // that name and does nothing when none is found.
        GameObject attack = Part("plantatk", plant);
        // Starts inactive; the attack clip's curve is what switches it on and off.
        attack.SetActive(false);
        plantatk shooter = attack.AddComponent<plantatk>();
        shooter.zidan = pea;
        // The muzzle point is a child of the plant, not of plantatk, and sits 0.3 right and 0.1
        // up.
        shooter.shoot = Part("shoot", plant, 0.3f, 0.1f);
        shooter.speed = 5f;
        shooter.sprite = plant.GetComponent<SpriteRenderer>();
        return plant;
    }

    public static GameObject Cherrybomb(GameObject bullet)
    {
        GameObject plant = Plant("Cherrybomb", 300f);
        Animate(plant, Clip("idle"));
        Cherrybomb bomb = plant.AddComponent<Cherrybomb>();
        bomb.粒子 = Effect("Boom");
        // Build passes in the same pea prefab that the Peashooter shoots.
        bomb.子弹 = bullet;
        return plant;
    }

    /// <summary>A zombie prefab that walks at speed, bites on its attack clip's Attack event and counts its death once.</summary>
    public static GameObject Zombie<T>(float hp = 200f, float speed = 0.4f) where T : MonoBehaviour
    {
        GameObject zombie = Engine.Prefab("Zombie");
        zombie.tag = "Zombies";
        zombie.AddComponent<SpriteRenderer>();
        Circle(zombie, 0.3f, true);
        zombie.AddComponent<Rigidbody2D>().isKinematic = true;
        HPcontrol hpcontrol = zombie.AddComponent<HPcontrol>();
        hpcontrol.Hp = hpcontrol.maxHp = hp;
        // HPcontrol.Die clones this ash for a charred zombie, at the 生成灰 child added below.
        hpcontrol.灰 = Effect("Ash");
        // Added disabled. HPcontrol.Die switches it on, and that switch is the once-only death
        // count the summary names.
        zombie.AddComponent<DieCount>().enabled = false;
        zombie.AddComponent<AudioSource>();
        // Move comes first so the Animator starts on it and falls back to it. HPcontrol.Die sets
        // the bool die, which plays the die clip. As a Once clip whose bool stays on, it holds its
        // last frame until the Destroy after dieTime.
        Animate(zombie, Clip("move"), Event(Clip("attack"), 0.5f, "Attack"), Clip("die", 1f, WrapMode.Once));
        T walker = zombie.AddComponent<T>();
        // There is no ?. here, so T must have public speed and Slowspeed fields or this throws.
        // Slowspeed is half of speed: 0.2 for the default 0.4.
        typeof(T).GetField("speed").SetValue(walker, speed);
        typeof(T).GetField("Slowspeed").SetValue(walker, speed / 2f);
        typeof(T).GetField("attackplace")?.SetValue(walker, Part("attackplace", zombie, -0.1f));
        // HPcontrol.Die looks this child up by this name with transform.Find. It sits 0.3 below
        // the zombie's centre, which is where the ash appears.
        Part("生成灰", zombie, 0f, -0.3f);
        return zombie;
    }

    /// <summary>The camera, the lawn of 5 x 9 Ground squares, GameManager and Sun Management.</summary>
    public static Square[,] Lawn()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("Sun Management").transform.position = new Vector3(-5f, 3.5f);
        new GameObject("GameManager", typeof(GameManager));
        var squares = new Square[5, 9];
        for (int row = 0; row < 5; row++)
        {
            for (int column = 0; column < 9; column++)
            {
                // Each square is its own object with a box collider and the Ground tag. Program
                // finds planted plants as the children of these squares.
                GameObject ground = new GameObject($"Square {row} {column}", typeof(BoxCollider2D));
                ground.tag = "Ground";
                ground.transform.position = new Vector3(column - 4f, 2f - row);
                squares[row, column] = ground.AddComponent<Square>();
                // 层数 is one-based: row 0 gets 1, and Program subtracts 1 to print r0.
                squares[row, column].层数 = row + 1;
            }
        }
        return squares;
    }

    public static ToggleCooldown Card(GameObject prefab, int cost, float cooldown)
    {
        // Toggle and Image sit on the card's own object, so toggle and cooldownImage below are
        // that card's components.
        GameObject card = new GameObject(prefab.name + " card", typeof(Toggle), typeof(Image));
        ToggleCooldown toggleCooldown = card.AddComponent<ToggleCooldown>();
        toggleCooldown.Prefab = prefab;
        toggleCooldown.cost = cost;
        toggleCooldown.cooldownDuration = cooldown;
        toggleCooldown.toggle = card.GetComponent<Toggle>();
        toggleCooldown.cooldownImage = card.GetComponent<Image>();
        return toggleCooldown;
    }

    public static Planted Planted(int money, params ToggleCooldown[] cards)
    {
        Planted planted = new GameObject("Planted", typeof(AudioSource)).AddComponent<Planted>();
        // Text is a non-public instance field, so it is set by reflection. If the field is
        // missing, GetField gives null and SetValue throws.
        typeof(Planted).GetField("Text", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(planted, new GameObject("Money", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        planted.dirt = Effect("Dirt");
        planted.currentMoney = money;
        // The list order gives the card numbers that Program's "card N" uses, counting from 1:
        // card 2 is the Peashooter.
        planted.toggleCooldownsList = new List<ToggleCooldown>(cards);
        return planted;
    }

    public static 敌人生成 Spawner(float startDelay, params WaveData[] waves)
    {
        敌人生成 spawner = new GameObject("敌人生成").AddComponent<敌人生成>();
        spawner.startDelay = startDelay;
        spawner.waveDatas = waves;
        // There is one spawn point per lawn row, at x 5.5 and the row's y of 2 - row, so counts[i]
        // in a wave spawns in row i.
        spawner.spawnPoints = new Transform[5];
        for (int row = 0; row < 5; row++)
        {
            spawner.spawnPoints[row] = new GameObject($"Spawn {row}").transform;
            spawner.spawnPoints[row].position = new Vector3(5.5f, 2f - row);
        }
        return spawner;
    }

    /// <summary>
    /// A single EnemyData whose counts are per row: Wave(zombie, 0, 0, 1, 0, 0) sends one zombie
    /// down row 2, the middle one.
    /// </summary>
    public static WaveData Wave(GameObject zombie, params int[] counts)
        => new WaveData { enemies = new[] { new EnemyData { prefab = zombie, counts = counts } } };

    public static FlagManager Flag()
    {
        FlagManager flag = new GameObject("FlagManager").AddComponent<FlagManager>();
        flag.全部 = new GameObject("Progress");
        flag.progress = new GameObject("Bar", typeof(RectTransform), typeof(Image));
        flag.progress.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 10f);
        flag.head = new GameObject("Head", typeof(RectTransform));
        flag.progress.transform.SetParent(flag.全部.transform);
        flag.head.transform.SetParent(flag.全部.transform);
        // The progress group starts hidden, and so does the raised flag. Program's status reads
        // these two objects to print hidden, shown or raised.
        flag.全部.SetActive(false);
        flag.旗子 = new GameObject("Flag");
        flag.旗子升起来 = new GameObject("Flag raised");
        flag.旗子升起来.SetActive(false);
        return flag;
    }

    /// <summary>The whole level: two waves, three cards.</summary>
    public static Level Build()
    {
        // The pea and zombie prefabs are built first, because the plants and waves below take them
        // as arguments.
        GameObject pea = Bullet<Bullet>("Pea", 20f);
        GameObject zombie = Zombie<Zombies>();
        var level = new Level { squares = Lawn() };
        // Spawning starts after 20 s. The two waves hold 1 and 3 zombies, 4 in all.
        level.spawner = Spawner(20f, Wave(zombie, 0, 0, 1, 0, 0), Wave(zombie, 0, 1, 1, 1, 0));
        level.flag = Flag();
        // The player starts with 200, against card costs of 50, 100 and 150 and cooldowns of 5, 5
        // and 20 s.
        level.planted = Planted(200, Card(Sunflower(), 50, 5f), Card(Peashooter(pea), 100, 5f), Card(Cherrybomb(pea), 150, 20f));
        return level;
    }
}
