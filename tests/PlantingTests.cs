/*
 * Tests for sun income and the card bar's planting flow. Level.Planted builds the bar with a
 * starting balance and cards. The planting tests pass the opening, select a card through its
 * toggle and click lawn points to plant. They then check money, selection, cooldowns and what each
 * square holds.
 */
using UnityEngine;
using Xunit;

public class PlantingTests : Game
{
    readonly GameObject pea = Level.Bullet<Bullet>("Pea", 20f);

    [Fact]
    public void Sun()
    {
        Planted planted = Level.Planted(0);
        GameObject sun = Spawn(Level.Sun(50), 0f, 0f);
        // The 50 sun must be collected between 0.46 and 0.52 s after it appears.
        Engine.Run(0.46f);
        Assert.Equal(0, planted.currentMoney);
        Assert.True(sun);
        Engine.Run(0.06f);
        Assert.Equal(50, planted.currentMoney);
        Assert.False(sun);
    }

    [Fact]
    public void Sunflowers()
    {
        Planted planted = Level.Planted(0);
        GameObject sunflower = Spawn(Level.Sunflower(), 0f, 0f);
        // The first sun must drop between 4.96 and 5.02 s, with the flower's red tint at 1.5 until
        // 0.5 s later; money then holds one of five possible values.
        Engine.Run(4.96f);
        Assert.Null(Object.FindObjectOfType<Sun>());
        Engine.Run(0.06f);
        Assert.NotNull(Object.FindObjectOfType<Sun>());
        Assert.Equal(1.5f, sunflower.GetComponent<SpriteRenderer>().material.color.r);
        Engine.Run(0.5f);
        Assert.Equal(1f, sunflower.GetComponent<SpriteRenderer>().material.color.r);
        Assert.Contains(planted.currentMoney, new[] { 25, 50, 75, 100, 150 });
        int first = planted.currentMoney;
        // No second sun may be banked by 15.92 s, but one must be by 16.52 s.
        Engine.Run(10.4f);
        Assert.Equal(first, planted.currentMoney);
        Engine.Run(0.6f);
        Assert.True(planted.currentMoney > first);

        GameObject triple = Engine.Prefab("TripleSunflower");
        triple.AddComponent<SpriteRenderer>();
        TripleSunflower script = triple.AddComponent<TripleSunflower>();
        script.flowersunPrefab = Level.Sun(10);
        script.sunplace = new[] { Level.Part("a", triple).transform, Level.Part("b", triple).transform, Level.Part("c", triple).transform };
        Object.Destroy(sunflower);
        Spawn(triple, 0f, 0f);
        planted.currentMoney = 0;
        // Three sun points, each given a 10 sun, must yield 30 within 5.6 s.
        Engine.Run(5.6f);
        Assert.Equal(30, planted.currentMoney);
    }

    [Fact]
    public void SunflowerPicksItsSunsByTheirWeights()
    {
        GameObject prefab = Level.Sunflower();
        Sunflower sunflower = prefab.GetComponent<Sunflower>();
        for (int i = 0; i < 5; i++)
        {
            sunflower.flowersunPrefabs[i].tag = "Sun " + i;
        }
        for (int i = 0; i < 400; i++)
        {
            Spawn(prefab, 0f, 0f);
        }
        Engine.Run(5.02f);
        int[] counts = new int[5];
        for (int i = 0; i < 5; i++)
        {
            counts[i] = GameObject.FindGameObjectsWithTag("Sun " + i).Length;
        }
        // Each of the 400 flowers must have dropped one sun by 5.02 s; the bands centre near 180,
        // 160, about 43 and 20 of the 400, that is, weights near 45, 40, 10 and 5 percent.
        Assert.Equal(400, counts[0] + counts[1] + counts[2] + counts[3] + counts[4]);
        Assert.InRange(counts[1], 150, 210);
        Assert.InRange(counts[0] + counts[2], 130, 190);
        Assert.InRange(counts[3], 25, 60);
        Assert.InRange(counts[4], 8, 32);
    }

    /// <summary>A level of one Peashooter card, at Playing after the opening.</summary>
    Planted Bar(int money, float cooldown = 5f)
    {
        Planted planted = Level.Planted(money, Level.Card(Level.Peashooter(pea), 100, cooldown));
        // GameOpening shows the state is Move at 3 s and Playing a frame later, so 3.04 s reaches
        // Playing.
        Engine.Run(3.04f);
        return planted;
    }

    [Fact]
    public void Planting()
    {
        Planted planted = Bar(250);
        ToggleCooldown card = planted.toggleCooldownsList[0];
        Engine.Click(card.toggle);
        Engine.MoveMouse(new Vector2(0.1f, 0.2f));
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(0, planted.selectedIndex);
        Assert.True(planted.HasPreviewObject());
        // The preview is taken to be the second Plant-tagged object; it must snap to the origin
        // square at half alpha.
        GameObject ghost = GameObject.FindGameObjectsWithTag("Plant")[1];
        Assert.Equal(new Vector2(0f, 0f), (Vector2)ghost.transform.position);
        Assert.Equal(0.5f, ghost.GetComponent<SpriteRenderer>().color.a);

        // Clicking at (0.1, 0.2) must plant on lawn[2, 4], centred at (0, 0), taking 100 from the
        // 250.
        Click(0.1f, 0.2f);
        Square square = lawn[2, 4];
        Assert.Equal(1, square.transform.childCount);
        Transform plant = square.transform.GetChild(0);
        Assert.Equal(new Vector2(0f, 0f), (Vector2)plant.position);
        Assert.Equal(square.层数, plant.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.True(plant.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(150, planted.currentMoney);
        Assert.True(card.isCooldownActive);
        Assert.NotNull(GameObject.Find("Dirt(Clone)"));
        Assert.Equal(-1, planted.selectedIndex);
        Assert.False(planted.HasPreviewObject());
        Engine.Frame();
        Assert.True(square.占有);

        // After the cooldown the card is clicked off and on again; the occupied square takes nothing.
        Engine.Run(5f);
        Engine.Click(card.toggle);
        Engine.Click(card.toggle);
        Click(0f, 0f);
        Assert.Equal(1, square.transform.childCount);
        Assert.Equal(150, planted.currentMoney);
        Assert.Equal(0, planted.selectedIndex);

        // A right click cancels the selection.
        Click(0f, 0f, 1);
        Assert.Equal(-1, planted.selectedIndex);
        Engine.Frame();
        Assert.Single(GameObject.FindGameObjectsWithTag("Plant"));
    }

    [Fact]
    public void PlantingWithoutTheMoneyPlacesNothing()
    {
        Planted planted = Bar(100);
        Engine.Click(planted.toggleCooldownsList[0].toggle);
        // The balance is one short of the cost, so the click must plant nothing and spend nothing.
        planted.currentMoney = 99;
        Click(0f, 0f);
        Assert.Equal(0, lawn[2, 4].transform.childCount);
        Assert.Equal(99, planted.currentMoney);
        Assert.Equal(0, planted.selectedIndex);
    }

    [Fact]
    public void CardBar()
    {
        Planted planted = Level.Planted(100, Level.Card(Level.Peashooter(pea), 100, 2f), Level.Card(Level.Sunflower(), 50, 5f));
        (ToggleCooldown card, ToggleCooldown second) = (planted.toggleCooldownsList[0], planted.toggleCooldownsList[1]);
        Engine.Frame();
        // During the opening, the card must be disabled, and a click must not turn it on.
        Assert.False(card.toggle.interactable);
        Engine.Click(card.toggle);
        Assert.False(card.toggle.isOn);
        Engine.Run(3.04f);
        Assert.True(card.toggle.interactable);
        planted.currentMoney = 99;
        Engine.Frame();
        Assert.False(card.toggle.interactable);

        planted.currentMoney = 100;
        card.StartCooldown();
        Engine.Run(0.5f);
        Assert.False(card.toggle.interactable);
        // fillAmount is the fraction of the cooldown left: after 0.5 s, 1.5 of 2 s remain, which
        // gives 0.75.
        Assert.Equal(0.75f, card.cooldownImage.fillAmount, 2);
        GameManager.Instance.currentState = GameManager.State.Move;
        // Outside Playing, the cooldown must pause: a second spent in Move still leaves 1.5 s.
        Engine.Run(1f);
        Assert.Equal(1.5f, card.cooldownTimeRemaining, 2);
        GameManager.Instance.currentState = GameManager.State.Playing;
        Engine.Run(1.6f);
        Assert.False(card.isCooldownActive);
        Assert.Equal(0f, card.cooldownImage.fillAmount);
        Assert.True(card.toggle.interactable);

        ToggleCooldown added = Level.Card(Level.Sunflower(), 50, 5f);
        planted.AddCard(added);
        Engine.Frame();
        Engine.Click(card.toggle);
        // Picking another card must turn the first one off; the added card has index 2.
        Engine.Click(added.toggle);
        Assert.Equal(2, planted.selectedIndex);
        Assert.False(card.toggle.isOn);
        Click(0f, 0f, 1);
        // Removing card 0 must shift second down to index 0.
        planted.RemoveCard(card);
        Engine.Click(second.toggle);
        Assert.Equal(0, planted.selectedIndex);
        Assert.Equal(2, planted.toggleCooldownsList.Count);
    }

    [Fact]
    public void GameOpening()
    {
        Engine.Run(3f);
        Assert.Equal(GameManager.State.Move, GameManager.Instance.currentState);
        Engine.Frame();
        Assert.Equal(GameManager.State.Playing, GameManager.Instance.currentState);
    }
}
