using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scene that example/ builds, as a player would.</summary>
static class Play
{
    static Play()
    {
        string home = Path.Combine(Path.GetTempPath(), "tower-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
    }

    /// <summary>A program start; fresh: with nothing saved.</summary>
    public static GameController Start(bool fresh = true, int seed = 1)
    {
        Engine.Reset();
        if (fresh) PlayerPrefs.DeleteAll();
        Random.InitState(seed);
        return Host.Build();
    }

    public static GameController Run(bool fresh = true, int seed = 1)
    {
        var game = Start(fresh, seed);
        Host.Command("play");
        if (game.objTutorial.activeSelf) Host.Command("tap");
        return game;
    }

    /// <summary>Turns the nearest slot of this kind on the ring below under the ball.</summary>
    public static void Aim(string kind)
    {
        Turn(Host.NextRing().Where(s => s.kind == kind).OrderBy(s => Math.Abs(s.angle)).First().angle);
    }

    /// <summary>Drags so that what lies this many degrees from the ball comes under it.</summary>
    public static void Turn(float angle)
    {
        Host.Command(FormattableString.Invariant($"drag {angle * UnityEngine.Screen.width / 480}"));
    }

    public static bool Until(Func<bool> done, float seconds = 3)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frames(1);
        return done();
    }

    /// <summary>Falls through the gap of the ring below.</summary>
    public static void Pass()
    {
        int score = Host.game.score;
        Aim("gap");
        Assert.True(Until(() => Host.game.score != score || Host.game.gameEnded, 10));
    }

    /// <summary>Passes rings until the one below has a slot of this kind, then lands on it.</summary>
    public static void LandOn(string kind)
    {
        var ball = Host.game.tBall.GetComponent<Rigidbody>();
        while (!Host.NextRing().Any(s => s.kind == kind)) Pass();
        Until(() => ball.velocity.y < 0);
        Aim(kind);
        Assert.True(Until(() => ball.velocity.y > 0 || Host.game.gameEnded));
    }

    /// <summary>Lands on a trap, after a floor of the same ring so that no smash saves the ball.</summary>
    public static void Lose()
    {
        while (!Host.game.gameEnded)
        {
            if (!Host.NextRing().Any(s => s.kind == "trap")) Pass();
            else
            {
                LandOn("floor");
                if (Host.NextRing().Any(s => s.kind == "trap")) LandOn("trap");
            }
        }
    }
}
