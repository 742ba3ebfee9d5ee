using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays Unity's part: starts in scene 0, clicks Play, then presses the tap button once for each
/// argument, held that many seconds, and lets the foot settle about a second. There is no renderer,
/// so it prints each round's level and a line after each press; the rest is the game's own output.
/// </summary>
public static class Program
{
    static PlayerController shown;

    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        Engine.LoadScene(0);
        Step();
        Scenes.Menu.PlayButton();
        Step();
        foreach (string held in args)
        {
            Press(float.Parse(held, CultureInfo.InvariantCulture));
            Console.WriteLine($"After a press of {held} s: level {StaticVariables.levelId}, right foot x {Scenes.Player._RightFoot.position.x:0.00}, " +
                $"left foot x {Scenes.Player._LeftFoot.position.x:0.00}, failed {StaticVariables.IslevelFailed}, completed {StaticVariables.IsLevelCompleted}");
        }
        while (StaticVariables.IslevelFailed || StaticVariables.IsLevelCompleted)
        {
            Step();
        }
    }

    /// <summary>One frame; after the first frame of a round, the level's pieces are printed.</summary>
    public static void Step()
    {
        bool fresh = Scenes.Player != null && Scenes.Player != shown;
        Engine.Step();
        if (fresh)
        {
            shown = Scenes.Player;
            Console.WriteLine($"Round: {shown._LevelText.GetComponent<UnityEngine.UI.Text>().text}");
            foreach (Transform parent in new[] { Scenes.Generator._PlatFormParent, Scenes.Generator._EnemyParent })
            {
                for (int i = 0; i < parent.GetChildCount(); i++)
                {
                    Transform piece = parent.GetChild(i);
                    Console.WriteLine($"  {piece.name}: x {piece.position.x:0.00} to {piece.position.x + piece.localScale.x:0.00}, z {piece.position.z:0.00}");
                }
            }
        }
    }

    /// <summary>A press starts only in a running round while the tap button is active, as Unity's event system delivers it.</summary>
    public static void Press(float seconds)
    {
        while (Scenes.Player != shown || !Scenes.Player._TapButton.activeInHierarchy)
        {
            Step();
        }
        PlayerController player = Scenes.Player;
        player.OnTapDown();
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
        {
            Step();
        }
        player.OnTapUp();
        for (int i = 0; i < 50; i++)
        {
            Step();
        }
    }
}
