using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene holding the level's camera, lawn, GameManager, Sun Management and
/// a spawner with no waves.
/// </summary>
public abstract class Game
{
    protected readonly Square[,] lawn;
    protected readonly 敌人生成 spawner;

    protected Game()
    {
        Engine.Clear();
        Random.InitState(7);
        lawn = Level.Lawn();
        spawner = Level.Spawner(1f);
    }

    protected static GameObject Spawn(GameObject prefab, float x, float y)
        => Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);

    protected static float Hp(GameObject gameObject) => gameObject.GetComponent<HPcontrol>().Hp;

    /// <summary>A wall at the origin with its HP text and bars.</summary>
    protected static Wall Wall(float hp)
    {
        GameObject wall = new GameObject("Wall", typeof(UnityEngine.UI.Image), typeof(TMPro.TextMeshProUGUI));
        wall.tag = "wall";
        wall.AddComponent<CircleCollider2D>().radius = 0.3f;
        Wall script = wall.AddComponent<Wall>();
        (script.Hp, script.maxHp, script.hpImg) = (hp, hp, wall.GetComponent<UnityEngine.UI.Image>());
        script.hpEffectImg = new GameObject("Effect bar", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        script.hpText = wall.GetComponent<TMPro.TextMeshProUGUI>();
        return script;
    }

    protected static void Click(float x, float y, int button = 0)
    {
        Engine.MoveMouse(new Vector2(x, y));
        Engine.Press(button);
        Engine.Frame();
    }
}
