// The start: lays out the level, then reads the player's input from standard input, a line each
// (card N, click X Y, cancel, wait S), and prints one status line after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Invariant culture makes float.Parse read 0.5 and the status formats print a dot,
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A fixed seed keeps any UnityEngine.Random use the same from run to run.
        UnityEngine.Random.InitState(1);
        Level level = Level.Build();
        // One frame runs first, so the components added while building get Awake. Awake sets
        // GameManager.Instance, which Status reads.
        Engine.Frame();
        Console.WriteLine(Status(level));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty words are dropped, so repeated spaces don't shift the arguments.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                switch (words[0])
                {
                    case "card":
                        // Cards count from 1: card 1 is list index 0. A number outside the list
                        // throws ArgumentOutOfRangeException and a missing one throws
                        // IndexOutOfRangeException; both are reported below.
                        Engine.Click(level.planted.toggleCooldownsList[int.Parse(words[1]) - 1].toggle);
                        Engine.Frame();
                        break;
                    case "click":
                        Engine.MoveMouse(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                        // Press marks the current frame, and GetMouseButtonDown is true only in
                        // that frame, so the Frame right after is the one that sees the click.
                        Engine.Press(0);
                        Engine.Frame();
                        break;
                    case "cancel":
                        Engine.Press(1);
                        Engine.Frame();
                        break;
                    case "wait":
                        // Run rounds S over the 0.02 s frame step, so wait 1 runs 50 frames.
                        Engine.Run(float.Parse(words[1]));
                        break;
                    default:
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine($"unknown input: {line}");
                continue;
            }
            Console.WriteLine($"> {line.Trim()}");
            Console.WriteLine(Status(level));
        }
    }

    static string Status(Level level)
    {
        string cards = string.Join(" ", level.planted.toggleCooldownsList.Select(card =>
            $"[{card.Prefab.name} {card.cost} {(card.toggle.isOn ? "on" : "off")} {(card.toggle.interactable ? "usable" : "locked")}"
            + (card.isCooldownActive ? $" cd {card.cooldownTimeRemaining:0.0}]" : "]")));
        // Plants are found as the children of the squares. The column comes back from x + 4 (x -4
        // gives c0) and the row from 层数 - 1.
        var plants = from Square square in level.squares
                     from Transform child in square.transform
                     let hp = child.GetComponent<HPcontrol>()
                     select $"{child.name.Replace("(Clone)", "")} r{square.层数 - 1}c{(int)Math.Round(square.transform.position.x + 4)} hp{hp.Hp:0}";
        var zombies = GameObject.FindGameObjectsWithTag("Zombies").Select(z =>
            $"x{z.transform.position.x:0.0} r{(int)Math.Round(2 - z.transform.position.y)} hp{z.GetComponent<HPcontrol>().Hp:0}");
        敌人生成 spawner = level.spawner;
        // raised takes precedence over shown when both objects are active.
        string flag = level.flag.旗子升起来.activeSelf ? "raised" : level.flag.全部.activeSelf ? "shown" : "hidden";
        return $"t={Time.time:0.00} {GameManager.Instance.currentState} money={level.planted.currentMoney} cards: {cards}"
            + $" | plants: {string.Join(", ", plants)} | zombies: {string.Join(", ", zombies)}"
            + $" | wave {spawner.waveIndex + 1}/{spawner.waveDatas.Length} killed {spawner.ZombieDieNumber}"
            + $" progress {level.flag.progress.GetComponent<Image>().fillAmount:0.00} flag {flag}";
    }
}
