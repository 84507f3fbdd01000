/*
 * Drives the game through Host as a player would: each test's constructor sends Console output to
 * a StringWriter, seeds the random generator and restarts at the menu scene. Tests feed command
 * lines through Run, then check state read through Host.Value paths and count printed lines such
 * as play, load scene and quit. A frame is 1/50 s of scaled time, so wait 50 is one second of
 * play.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test counts only the lines printed since
    /// its own constructor.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        // A fixed seed repeats the enemy's random patrol points from run to run.
        UnityEngine.Random.generator = new System.Random(1);
        Host.Start();
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Host.Run(line);
    }

    static object Value(string path) { return Host.Value(path); }

    // Starts the level and dismisses its controls screen.
    static void Level() { Run("click MainMenu StartGame", "wait 2", "hold 1 Escape", "wait 1"); }

    /// <summary>
    /// Whole lines are compared after trimming, which also drops a carriage return, so a count of
    /// play kill ignores longer lines that contain it.
    /// </summary>
    int Printed(string line) { return output.ToString().Split('\n').Count(l => l.Trim() == line); }

    static object Speed() { return Value("Player.CharacterMotor.movement.maxForwardSpeed"); }

    static bool Seen() { return (bool)Value("Enemy.NewWander.playerInSight"); }

    [Fact]
    public void MainMenuShowsOnePanelAtATimeAndStartsTheLevel()
    {
        // Scripts get Start only in the first frame after loading, so one frame must run before
        // the panels are hidden.
        Run("wait 1");
        Assert.Equal(false, Value("ControlPanel.activeSelf"));
        Assert.Equal(false, Value("StoryPanel.activeSelf"));
        Run("click MainMenu ShowControls");
        Assert.Equal(true, Value("ControlPanel.activeSelf"));
        Run("click MainMenu ShowStory");
        Assert.Equal(true, Value("StoryPanel.activeSelf"));
        Assert.Equal(false, Value("ControlPanel.activeSelf"));
        // The level loads at the end of the frame that asked for it, so one frame must run before
        // Player exists.
        Run("click MainMenu StartGame", "wait 1");
        Assert.Equal(1, Printed("load scene 1"));
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void ControlsScreenFreezesTheLevelUntilEscape()
    {
        Run("click MainMenu StartGame", "wait 3");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(false, Value("Player.MouseLook.enabled"));
        Assert.Equal(false, Value("Main Camera.MouseLook.enabled"));
        Assert.Equal(false, Value("Canvas.Pause.enabled"));
        Run("hold 1 Escape", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(false, Value("ControlsPanel.activeSelf"));
        Assert.Equal(true, Value("Main Camera.MouseLook.enabled"));
        Assert.Equal(true, Value("Canvas.Pause.enabled"));
        Assert.Equal(false, Value("PausePanel.activeSelf"));
    }

    [Fact]
    public void EscapeTogglesPauseAndResumeAndQuitAnswer()
    {
        Level();
        Run("hold 1 Escape");
        Assert.Equal(true, Value("PausePanel.activeSelf"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(false, Value("Player.MouseLook.enabled"));
        // The frame without Escape between presses is needed, because a key held across
        // consecutive frames gives GetKeyDown only in the first.
        Run("wait 1", "hold 1 Escape");
        Assert.Equal(false, Value("PausePanel.activeSelf"));
        Assert.Equal(1f, Time.timeScale);
        Run("wait 1", "hold 1 Escape", "click Pause Resume");
        Assert.Equal(false, Value("PausePanel.activeSelf"));
        Assert.Equal(true, Value("Main Camera.MouseLook.enabled"));
        Assert.False(Host.Run("click Pause Quit"));
        Assert.Equal(1, Printed("quit"));
    }

    [Fact]
    public void DeathShowsItsPanelAndRestartLoadsTheMenu()
    {
        Level();
        ((GameOverScript)Value("Canvas.GameOverScript")).death = true;
        Run("wait 1");
        Assert.Equal(true, Value("DeathPanel.activeSelf"));
        Assert.Equal(false, Value("VictoryPanel.activeSelf"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(false, Value("Canvas.Pause.enabled"));
        Assert.Equal(false, Value("Main Camera.MouseLook.enabled"));
        Run("click GameOverScript Restart", "wait 1");
        Assert.Equal(1, Printed("load scene 0"));
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void ReachingTheExitWins()
    {
        Level();
        Run("goto 0 0 -59", "wait 1");
        Assert.Equal(true, Value("Canvas.GameOverScript.victory"));
        Assert.Equal(true, Value("VictoryPanel.activeSelf"));
        Assert.Equal(1, Printed("play victory"));
    }

    [Fact]
    public void VictoryClipPlaysOnlyOnce()
    {
        Level();
        ((GameOverScript)Value("Canvas.GameOverScript")).enabled = false;
        Run("goto 0 0 -59", "wait 1", "goto 0 0 -30", "wait 1", "goto 0 0 -59", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Printed("play victory"));
    }

    [Fact]
    public void EnemyPatrolsToARandomNavMeshPoint()
    {
        Level();
        Run("wait 290");
        Assert.Equal(new Vector3(), Value("Enemy.transform.position"));
        Run("wait 20");
        Vector3 target = (Vector3)Value("Enemy.NavMeshAgent.destination");
        Vector3 position = (Vector3)Value("Enemy.transform.position");
        Assert.True(Math.Abs(target.x) <= 60 && Math.Abs(target.z) <= 60 && target.magnitude > 1);
        Assert.Equal(5f, Value("Enemy.NavMeshAgent.speed"));
        // At speed 5 a frame moves 0.1 units, so 1.2 units is 12 frames of walking, in a straight
        // line toward the target as the angle check shows.
        Assert.Equal(1.2, position.magnitude, 3);
        Assert.True(Vector3.Angle(position, target) < 1);
        Assert.Contains("animate Basic_Walk_01", output.ToString());
    }

    [Fact]
    public void EnemyChasesASightingAndKillsUpClose()
    {
        Level();
        // At (0, 0, 8) the player is 8 units in front of the enemy, within the torch-off range of
        // 10.
        Run("goto 0 0 8", "wait 2");
        Assert.True(Seen());
        Assert.Equal(10f, Value("Enemy.NavMeshAgent.speed"));
        Assert.Equal(new Vector3(0, 0, 8), Value("Enemy.NavMeshAgent.destination"));
        Run("wait 50");
        Assert.Equal(1, Printed("play kill"));
        Assert.Equal(true, Value("Canvas.GameOverScript.death"));
        Assert.Equal(true, Value("DeathPanel.activeSelf"));
    }

    [Fact]
    public void ChaseEndsThreeSecondsAfterTheLastSighting()
    {
        Level();
        // At -30 the player is outside the trigger sphere; 140 frames are 2.8 s and 160 are 3.2 s,
        // either side of three seconds.
        Run("goto 0 0 10", "wait 2", "goto 0 0 -30", "wait 140");
        Assert.Equal(true, Value("Enemy.NewWander.chasing"));
        Run("wait 20");
        Assert.Equal(false, Value("Enemy.NewWander.chasing"));
        Assert.Equal(5f, Value("Enemy.NavMeshAgent.speed"));
        Assert.Equal(0, Printed("play kill"));
    }

    /// <summary>
    /// The enemy at the origin faces +z, the default forward; (-4, 0, 4) is about 5.66 away and
    /// (-3, 0, 3) about 4.24, either side of 5.
    /// </summary>
    [Theory]
    [InlineData("0 0 15", "hold 2 Q", true)]    // torch out: the full radius, 20
    [InlineData("0 0 15", "wait 2", false)]     // torch off: half, 10
    [InlineData("-4 0 4", "hold 2 C", false)]   // crouched too: a quarter, 5
    [InlineData("-3 0 3", "hold 2 C", true)]
    [InlineData("6 0 6", "wait 2", false)]      // behind the Rock
    [InlineData("0 0 -15", "hold 2 Q", false)]  // behind the enemy
    public void SightDependsOnRangeConeAndLineOfSight(string place, string action, bool seen)
    {
        Level();
        Run("goto " + place, action);
        Assert.Equal(seen, Seen());
    }

    [Fact]
    public void SprintDrainsStaminaAndMovesTheBar()
    {
        Level();
        // Fifty frames are one second: stamina falls from 100 to 75 and the bar, 100 wide, moves
        // left by the same 25.
        Run("hold 50 LeftShift");
        Assert.Equal(20f, Speed());
        Assert.Equal(75f, Value("Player.SprintAndCrouchComponent.staminaCur"));
        Assert.Equal(new Vector3(175, 20), Value("StaminaBar.transform.position"));
        Run("wait 50");
        Assert.Equal(7f, Speed());
        Assert.Equal(90f, Value("Player.SprintAndCrouchComponent.staminaCur"));
    }

    [Fact]
    public void EmptyStaminaRestsBeforeSprintingAgain()
    {
        Level();
        // 200 frames are four seconds, enough to drain 100 stamina at 25 a second; the key stays
        // held, yet speed stays at walking until rest ends between 70 and 80 frames later.
        Run("hold 200 LeftShift");
        Assert.Equal(true, Value("Player.SprintAndCrouchComponent.rest"));
        Run("hold 70 LeftShift");
        Assert.Equal(7f, Speed());
        Run("hold 10 LeftShift");
        Assert.Equal(false, Value("Player.SprintAndCrouchComponent.rest"));
        Assert.Equal(20f, Speed());
    }

    [Fact]
    public void CrouchSlowsLowersDimsAndPutsTheTorchAway()
    {
        Level();
        Run("hold 1 Q");
        Assert.Equal(true, Value("Torch.activeSelf"));
        Run("hold 30 C");
        Assert.Equal(1f, Speed());
        Assert.InRange(((Vector3)Value("Player.transform.localScale")).y, 0.5f, 0.53f);
        Assert.Equal(true, Value("StealthDim.activeSelf"));
        Assert.Equal(false, Value("Torch.activeSelf"));
        Run("wait 1");
        Assert.Equal(false, Value("StealthDim.activeSelf"));
    }

    [Fact]
    public void TorchTogglesAtMostOnceASecond()
    {
        Level();
        // Q is held without a break for all 51 frames, so the second toggle comes only after a
        // second of holding.
        Run("hold 50 Q");
        Assert.Equal(true, Value("Player.SprintAndCrouchComponent.torchOut"));
        Run("hold 1 Q");
        Assert.Equal(false, Value("Torch.activeSelf"));
    }

    [Fact]
    public void CrouchingInCoverHidesThePlayer()
    {
        Level();
        // Crouching begins before moving into the cover at (0, 0, 4); once C is let go the player
        // is no longer hidden and the enemy, 4 units away, kills.
        Run("hold 10 C", "goto 0 0 4", "hold 50 C");
        Assert.Equal(true, Value("Player.SprintAndCrouchComponent.isHidden"));
        Assert.False(Seen());
        Assert.Equal(false, Value("DeathPanel.activeSelf"));
        Run("wait 50");
        Assert.Equal(false, Value("Player.SprintAndCrouchComponent.isHidden"));
        Assert.Equal(1, Printed("play kill"));
    }
}
