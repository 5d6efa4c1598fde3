using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game: the example's scene in a fresh folder, with a save written first when
/// one is given, started by one frame.
/// </summary>
public class Play
{
    public readonly GameManager manager;
    readonly string folder;

    public Play(GameStatus save = null)
    {
        folder = Directory.CreateTempSubdirectory("game").FullName;
        Application.persistentDataPath = folder;
        Engine.Reset();
        EventManager.Instance.Release();
        UnityEngine.Random.InitState(0);
        Input.SetAxis("Horizontal", 0);
        if (save != null)
        {
            File.WriteAllText(Path.Combine(folder, "GameStatus.json"), JsonUtility.ToJson(save));
        }
        manager = Scene.Build();
        Engine.Frame();
    }

    /// <summary>A save of a player at the start screen of scene, last written minutesAgo ago.</summary>
    public static GameStatus Save(int scene = 1, int gold = 0, double minutesAgo = 0)
    {
        GameStatus save = new GameStatus
        {
            Name = "中国队勇夺世界杯", Team = "中国", ChapterID = 1, SceneID = scene, Gold = gold,
            ShootSpeedUpLevel = 1, MoveSpeedUpLevel = 1, UniqueSkillLevel = 1,
            ChapterBuffs = new List<BuffType>(), Tasks = new List<int> { 1, 1, 1, 1, 1 },
            Hairs = new List<int>(), Balls = new List<int>(), Shirts = new List<int>(),
            VsList = Enumerable.Range(0, 10).Select(i => new VsInfo()).ToArray(),
        };
        DateTime at = DateTime.Now.AddMinutes(-minutesAgo);
        save.Year = at.Year;
        save.Month = at.Month;
        save.Day = at.Day;
        save.Hour = at.Hour;
        save.Minute = at.Minute;
        save.Second = at.Second;
        return save;
    }

    public GameStatus Status => manager.gameStatus;

    public GameStatus Saved()
    {
        return JsonUtility.FromJson<GameStatus>(File.ReadAllText(Path.Combine(folder, "GameStatus.json")));
    }

    public void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    public void Click(string path)
    {
        Assert.True(Shown(path), path + " is not shown");
        Commands.Run("click " + path);
    }

    public string Text(string path)
    {
        Assert.True(Shown(path), path + " is not shown");
        return Commands.Find(path).GetComponent<Text>().text;
    }

    public bool Shown(string path)
    {
        GameObject go = Commands.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public T Get<T>(string path) where T : Component
    {
        return Commands.Find(path).GetComponent<T>();
    }

    /// <summary>The children of path whose child named label shows text.</summary>
    public Transform Cell(string path, string label, string text)
    {
        Transform content = Commands.Find(path).transform;
        return Enumerable.Range(0, content.childCount).Select(content.GetChild)
            .Single(c => c.Find(label).GetComponent<Text>().text == text);
    }

    /// <summary>Starts a match from the start screen and runs until the versus panel is gone.</summary>
    public void StartMatch()
    {
        Click("StartPanel/StartButton");
        Frames(250);
        Assert.True(Shown("PlayPanel"));
    }

    /// <summary>Runs frames until the result panel shows.</summary>
    public void ToResult()
    {
        for (int i = 0; i < 5000 && !Shown("ResultPanel"); i++)
        {
            Engine.Frame();
        }
        Assert.True(Shown("ResultPanel"));
    }

    /// <summary>Ends the match now with the given goals, through the game's own timer.</summary>
    public void EndMatch(int goals)
    {
        manager.goalNumber = goals;
        manager.time = 0;
        ToResult();
    }

    /// <summary>What the game printed, to standard output or error, while act ran.</summary>
    public static string Printed(Action act)
    {
        TextWriter out0 = Console.Out, error0 = Console.Error;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        Console.SetError(writer);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(out0);
            Console.SetError(error0);
        }
        return writer.ToString();
    }
}
