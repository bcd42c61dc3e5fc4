/*
 * Drives the example from xUnit by resetting it with Program.Setup and feeding input lines to
 * Program.Run, then checking the returned screen text and the players' state. Host and Both build
 * those input scripts, and Player, Health and At read state back from the scene. Every test
 * rebuilds the world first because it is static and shared. Screen points map to world points at
 * 60 pixels a unit around the camera centre (400,300), which is how the click coordinates below
 * are chosen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's world is static: tests run one at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Runs the example's input lines from a fresh start and returns the last screen.
    static string Play(params string[] lines)
    {
        // Setup has to run first so that leftover objects from an earlier test cannot satisfy
        // these assertions.
        Program.Setup();
        string screen = Program.Run("");
        // Only the last screen is kept, so callers that need an intermediate screen split their
        // input across Run calls.
        foreach (string line in lines) screen = Program.Run(line);
        return screen;
    }

    // The host picks a class (0-3) and a team (1-4); choice i sits at pixel x 130 + 180 i.
    static string[] Host(int playerClass, int team, params string[] more) =>
        new[] { "H", $"{130 + 180 * playerClass},300 mouse0", $"{130 + 180 * (team - 1)},300 mouse0" }.Concat(more).ToArray();

    // Then client 1 joins and picks, and a second passes.
    static string[] Both(int hostClass, int hostTeam, int clientClass, int clientTeam, params string[] more) =>
        Host(hostClass, hostTeam, "join", "@1 CmdCheckActive", $"@1 CmdSpawnPlayer {clientClass} {clientTeam}", "50").Concat(more).ToArray();

    /// <summary>
    /// First throws when no player has this id, so a test that looks up a missing player fails at
    /// the lookup.
    /// </summary>
    static PlayerController Player(int id) => UnityEngine.Object.FindObjectsOfType<PlayerController>().First(p => p.playerId == id);

    /// <summary>
    /// The unboxing cast only works if playerHealth is declared as a float; any other field type
    /// throws InvalidCastException.
    /// </summary>
    static float Health(int id) => (float)typeof(PlayerController)
        .GetField("playerHealth", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player(id));

    /// <summary>
    /// The implicit conversion drops z, so positions compare in the plane only.
    /// </summary>
    static Vector2 At(int id) => Player(id).transform.position;

    /// <summary>
    /// Counts matching lines rather than occurrences, so two sprites on one line would count once.
    /// </summary>
    static int Count(string screen, string what) => screen.Split('\n').Count(l => l.Contains(what));

    [Fact]
    public void HostingShowsTheAddressThenLoadsMainWithTheHostAtTheFirstStart()
    {
        string first = Play();
        Assert.Matches(@"text IPDisplay: IP: \d+\.\d+\.\d+\.\d+", first);
        Assert.Contains("hud: H hosts a game", first);

        // The camera sits 50 units up while the class choice is shown and moves to 70 during the
        // team choice.
        Assert.StartsWith("== Main, camera 0.00,50.00,-10.00", Program.Run("H"));
        Assert.DoesNotContain("hud:", Program.Run(""));
        Assert.True(Player(0).isLocalPlayer);
        Assert.Equal(new Vector2(-2, 0), At(0));
    }

    [Fact]
    public void PickingAClassThenATeamShowsThePlayerUnderTheCamera()
    {
        // Pixel y 100 is 200 pixels, about 3.3 units, below the row of choices, so this click hits
        // nothing.
        string missed = Play("H", "400,100 mouse0");
        Assert.Contains("text SelectText: CHOOSE A CLASS", missed);

        string team = Program.Run("670,300 mouse0");
        Assert.Contains("camera 0.00,70.00,-10.00", team);
        Assert.Contains("text SelectText: CHOOSE A TEAM", team);
        // Pixel y 500 is off the choice row, so the team is still unpicked.
        Assert.Contains("CHOOSE A TEAM", Program.Run("130,500 mouse0"));

        // Pixel x 490 is 130 + 180 × 2, which is the third team.
        string game = Program.Run("490,300 mouse0");
        Assert.DoesNotContain("text SelectText", game);
        Assert.Contains("camera -2.00,0.00,-10.00", game);
        Assert.Contains("sprite Player(Clone) kitty -2.00,0.00", game);
        Assert.Equal(3, Player(0).playerTeam);
    }

    [Fact]
    public void WalkingMovesHalfOfThreePointFiveUnitsASecondWithTheCamera()
    {
        // The 1.75 expected is 50 frames of 0.02 s at 1.75 units a second, which is half of 3.5.
        Play(Host(3, 3, "50 W", ""));
        Assert.Equal(1.75f, At(0).y, 0.01f);
        Play(Host(3, 3, "50 LeftArrow", ""));
        Assert.Equal(-3.75f, At(0).x, 0.01f);
        // The camera follows the player in x and y once play has begun.
        Assert.Equal((Vector2)Camera.main.transform.position, At(0));
    }

    [Fact]
    public void NewGameGoesBackToTheClassChoice()
    {
        // A new game returns the host to (-2,0) and clears both picks, so two clicks at x 130 pick
        // class 0 and team 1 again.
        string screen = Play(Host(3, 3, "2 D", "N"));
        Assert.Contains("camera 0.00,50.00,-10.00", screen);
        Assert.Contains("text SelectText: CHOOSE A CLASS", screen);
        Assert.Equal(new Vector2(-2, 0), At(0));

        Program.Run("130,300 mouse0");
        Assert.Contains("sprite Player(Clone) kirby -2.00,0.00", Program.Run("130,300 mouse0"));
    }

    [Fact]
    public void EscapeEndsTheExampleOnceAPlayerExists()
    {
        StringWriter output = new StringWriter();
        Console.SetIn(new StringReader("Escape\nH\nEscape\nW\n"));
        Console.SetOut(output);
        Program.Main();
        // Restores the real standard output so that later tests do not write into this
        // StringWriter.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        // Lines containing "==" are screen headers, so the count is the number of screens drawn
        // before the quit.
        Assert.Equal(4, Count(output.ToString(), "=="));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AJoiningClientGetsTheSecondStartAndAProxy()
    {
        Play(Host(3, 3, "join"));
        Assert.Equal(new Vector2(2, 0), At(1));
        Assert.False(Player(1).isLocalPlayer);

        string checkedIn = Program.Run("@1 CmdCheckActive");
        Assert.Contains("sprite Player(Clone) kitty -2.00,0.00", checkedIn);
        Assert.Contains("camera -2.00,0.00,-10.00", checkedIn);
        Assert.DoesNotContain("PlayerSync", checkedIn);

        // The arguments 2 and 2 pick class 2 (shyguy) and team 2 for the client, and the proxy
        // shows at the client's start (2,0).
        Assert.Contains("sprite PlayerSync(Clone) shyguy 2.00,0.00", Program.Run("@1 CmdSpawnPlayer 2 2"));
    }

    [Fact]
    public void TheProxyGlidesAfterItsPlayerAndSnapsOnATeleport()
    {
        Play(Both(3, 3, 1, 2, "@1 CmdSyncPos 2,0 1,0", "10"));
        Vector2 proxy = Player(1).PSO.transform.position;
        // The proxy has to lie strictly between 2 and the player's x, which means it trails the
        // player rather than jumping to it.
        Assert.True(At(1).x > 2.3f && proxy.x > 2 && proxy.x < At(1).x);

        Program.Run("@1 CmdSyncPos 2.5,0 0,0");
        Program.Run("5");
        Assert.Equal(At(1), (Vector2)Player(1).PSO.transform.position);

        // The skill aims at (2.5,3) but the player stops at (2.5,2.5), and the proxy matches it at
        // once without gliding.
        Program.Run("@1 CmdCastSkill 1 3 2.5,3 2");
        Assert.Equal(new Vector2(2.5f, 2.5f), At(1));
        Assert.Equal(At(1), (Vector2)Player(1).PSO.transform.position);
    }

    [Fact]
    public void StealthHidesFromOtherTeamsAndHalvesForOwnTeamForFourSeconds()
    {
        Assert.DoesNotContain("PlayerSync", Play(Both(3, 3, 3, 2, "@1 CmdCastSkill 3 2 0,0 2")));
        Assert.Contains("sprite PlayerSync(Clone) kitty 2.00,0.00 (1.00,1.00,1.00,0.50)", Play(Both(3, 3, 3, 3, "@1 CmdCastSkill 3 2 0,0 3")));
        // 200 frames of 0.02 s make the four seconds after which the proxy is opaque again.
        Assert.Contains("sprite PlayerSync(Clone) kitty 2.00,0.00 (1.00,1.00,1.00,1.00)", Program.Run("200"));
    }

    [Fact]
    public void NewGameSendsBothPlayersBackAndRemovesTheProxy()
    {
        string screen = Play(Both(3, 3, 2, 2, "@1 CmdSyncPos 3,1 0,0", "2 D", "N"));
        Assert.Contains("text SelectText: CHOOSE A CLASS", screen);
        Assert.DoesNotContain("PlayerSync", screen);
        Assert.Equal(new Vector2(-2, 0), At(0));
        Assert.Equal(new Vector2(2, 0), At(1));
        Assert.Equal(0, Player(1).GetComponent<PlayerSelect>().selectStage);

        Assert.Contains("sprite PlayerSync(Clone) kirby 2.00,0.00", Program.Run("@1 CmdSpawnPlayer 0 2"));
    }

    [Fact]
    public void KirbyShootsBouncesThrowsAndConsumes()
    {
        // The client stands where a bounce aimed at the wall's foot comes back.
        Assert.DoesNotContain("Bullet", Play(Both(0, 1, 0, 2, "@1 CmdSyncPos 1.6,-0.2 0,0", "640,300 mouse0", "30")));
        // Pixel (640,300) is world (2,0) with the camera at (-2,0), which aims along the row at
        // the client near x 2.
        Assert.Equal(95, Health(1));

        // Pixel (520,480) is world (0,3).
        Assert.Contains("Bounce", Program.Run("520,480 mouse1"));
        Program.Run("60");
        Assert.Equal(85, Health(1));

        Program.Run("640,300 Q");
        Assert.Contains("Grenade", Program.Run("70"));
        // The grenade takes 24, after the bullet's 5 and the bounce's 10.
        Assert.Equal(61, Health(1));
        Assert.DoesNotContain("Grenade", Program.Run("50"));

        Assert.Contains("sprite Consume consume", Program.Run("@1 CmdCastSkill 0 3 0,0 2"));
        Program.Run("640,300 mouse0");
        Program.Run("30");
        // Health rises by 5 here, from 61 to 66, although the host fires the same bullet that took
        // 5 before.
        Assert.Equal(66, Health(1));
        Assert.DoesNotContain("Consume", Program.Run("125"));
    }

    [Fact]
    public void JigglySnipesSetsATrapAndTeleportsShortOfTheWall()
    {
        // Pixel (400,0) is world (-2,-5), straight down through the client at (-2,-3); health then
        // drops by 12.
        Play(Both(1, 1, 0, 2, "@1 CmdSyncPos -2,-3 0,0", "400,0 mouse1", "30"));
        Assert.Equal(88, Health(1));
        Assert.DoesNotContain("Snipe", Program.Run("60"));

        Program.Run("Q");
        Program.Run("30 D");
        Assert.Contains("sprite Surprise(Clone) surprise -2.00,0.00 (1.00,1.00,1.00,0.50)", Program.Run("60"));
        string splat = Program.Run("@1 CmdSyncPos -2,0 0,0");
        // Stepping onto the trap costs another 8, so health goes from 88 to 80.
        Assert.Equal(80, Health(1));
        Assert.Contains("sprite Splat splat", splat);
        Assert.DoesNotContain("Surprise", splat);
        Assert.DoesNotContain("Splat", Program.Run("80"));

        Vector2 start = At(0), aim = start + new Vector2(2, 6);
        // Pixel (520,660) is 2 units right and 6 up of the camera, and the camera is on the player
        // here, so the aim is start + (2,6).
        Program.Run("520,660 E");
        Vector2 path = (aim - start).normalized;
        // The landing point plus half a unit along the path must be 1 unit from (0,4), checked to
        // 3 decimals.
        Assert.Equal(1, (At(0) + path * 0.5f - new Vector2(0, 4)).magnitude, 3);
        Assert.NotEqual(At(0), (Vector2)Camera.main.transform.position);
        Program.Run("20");
        Program.Run("10 D");
        Assert.Equal(At(0), (Vector2)Camera.main.transform.position);
    }

    [Fact]
    public void ShyguyWhipsThrowsAFlaskAndGhosts()
    {
        // Pixel 460 is world x -1, just past the client at -0.6.
        Assert.Contains("Whip", Play(Both(2, 1, 0, 2, "@1 CmdSyncPos -0.6,0 0,0", "460,300 mouse1")));
        Program.Run("5");
        Assert.Equal(88, Health(1));
        Assert.DoesNotContain("Whip", Program.Run("10"));

        Program.Run("@1 CmdSyncPos 2,0 0,0");
        Program.Run("640,300 Q");
        Assert.Contains("Flask", Program.Run("150"));
        string gone = Program.Run("50");
        // The flask takes 36 more after the whip's 12, which leaves health at 52.
        Assert.Equal(52, Health(1));
        Assert.Contains("sprite PlayerSync(Clone) kirby 2.00,0.00 (1.00,0.87,0.87,1.00)", gone);
        Assert.DoesNotContain("Flask", gone);

        Assert.Contains("sprite Player(Clone) shyguy -2.00,0.00 (1.00,1.00,1.00,0.50)", Program.Run("E"));
        Assert.False(Player(0).GetComponent<SphereCollider>().enabled);
        Program.Run("10 D");
        // Moving at half of 5.5 units a second for 9 frames of 0.02 s gives -2 + 0.495 = -1.505.
        Assert.Equal(-2 + 9 * 5.5f / 2 * 0.02f, At(0).x, 0.001f); // the first frame only turns the player
        Assert.Contains("(1.00,1.00,1.00,1.00)", Program.Run("150"));
        Assert.True(Player(0).GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void KittySlashesStealthsAndDashes()
    {
        Play(Both(3, 1, 3, 2, "@1 CmdSyncPos -1.2,0 0,0", "448,300 mouse1", "5"));
        // Pixel x 448 is world x -1.2, exactly where the client stands.
        Assert.Equal(88, Health(1));

        Assert.DoesNotContain("PlayerSync", Program.Run("@1 CmdCastSkill 3 2 0,0 2"));
        Assert.Equal(98, Health(1));
        Assert.Contains("PlayerSync", Program.Run("@1 CmdCastSkill 3 0 2,0 2"));

        Program.Run("400,600 E");
        // The aim is world (-2,5) and the player ends halfway, at (-2,2.5).
        Assert.Equal(new Vector2(-2, 2.5f), At(0));
    }

    [Fact]
    public void ASecondCastWithinTheCooldownDoesNothing()
    {
        // Both clicks fall within the cooldown, so only one bullet appears, and after 40 more
        // frames a second click adds another.
        Assert.Equal(1, Count(Play(Host(0, 1, "50", "640,300 mouse0", "640,300 mouse0")), "sprite Bullet"));
        Program.Run("40");
        Assert.Equal(2, Count(Program.Run("640,300 mouse0"), "sprite Bullet"));
    }

    [Fact]
    public void ColourShowsHealthAndReturnRespawnsTheDead()
    {
        string hurt = Play(Both(2, 1, 2, 2, "@1 CmdSyncPos -0.6,0 0,0", "10", "@1 CmdCastSkill 2 1 -2,0 2", "@1 CmdCastSkill 2 2 -2,0 2", "160"));
        Assert.Contains("sprite Player(Clone) shyguy -2.00,0.00 (1.00,0.87,0.87,1.00)", hurt);

        Program.Run("E");
        Program.Run("36 D");
        Program.Run("73 W");
        // After these moves the host's sprite is missing from the screen and the host's collider
        // is disabled.
        Assert.DoesNotContain("sprite Player(Clone)", Program.Run("50"));
        Assert.False(Player(0).GetComponent<SphereCollider>().enabled);
        Vector2 dead = At(0);
        // While dead, walking and shooting both do nothing.
        Assert.DoesNotContain("Bullet", Program.Run("10 W 640,300 mouse0"));
        Assert.Equal(dead, At(0));

        // Return puts the dead host back at (-2,0) at full colour with the collider re-enabled.
        Assert.Contains("sprite Player(Clone) shyguy -2.00,0.00 (1.00,1.00,1.00,1.00)", Program.Run("Return"));
        Assert.True(Player(0).GetComponent<SphereCollider>().enabled);
    }
}
