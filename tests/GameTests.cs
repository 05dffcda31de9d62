/*
 * Plays the game through the same text commands Main reads, by Host.Do, and checks the status line
 * or objects found by name. xUnit makes a new instance for each test, so the constructor starts
 * every test from a fresh launch off the phone, and tests that need the phone call Begin(true)
 * again. Settings, score, health and the object list are static and shared, which is why tests run
 * one at a time. Time is counted in frames at 60 a second, and Touch and Die cause contact by
 * moving the player onto an object.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the start's host; each test begins at a fresh launch.
public class GameTests
{
    public GameTests() { Host.Begin(false); }

    /// <summary>
    /// Returns the status after the last line, or null when no lines are given.
    /// </summary>
    private static string Run(params string[] lines)
    {
        string status = null;
        foreach (string line in lines) status = Host.Do(line);
        return status;
    }
    private static GameObject Find(string name) { return GameObject.Find(name); }
    private static Vector3 Position(string name) { return Find(name).transform.position; }
    private static Vector3 Local(string name) { return Find(name).transform.localPosition; }
    private static float Rotation() { return Find("Player").transform.rotation.eulerAngles.z; }
    /// <summary>
    /// Writes a private instance field, such as the joystick's serialized options.
    /// </summary>
    private static void Set(object target, string field, object value) { target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value); }

    /// <summary>The player steps onto the named object for a frame, then back to the centre.</summary>
    private static void Touch(string name)
    {
        // One frame runs Update and then the physics step, which sees the overlap and sends the
        // contact messages.
        Find("Player").transform.position = Position(name);
        Host.Frame();
        // The player may be gone after the frame, since a fatal hit loads the end menu.
        Find("Player")?.transform.position = Vector3.zero;
    }

    private static void Die()
    {
        // Five hits from full health of 5, each after 90 frames, which the invulnerability test
        // shows is long enough for a hit to count again.
        for (int i = 0; i < 5; i++)
        {
            Run("wait 90");
            Touch("EnemyBullet");
        }
    }

    [Fact]
    public void SettingsStartOnAndTimerCountsFromStart()
    {
        // All three options start on, and phone is False because the constructor began off the
        // phone.
        Assert.EndsWith("locator=True easy=True assist=True phone=False", Run("wait 30"));
        Run("click StartButton", "wait 60");
        // Sixty frames of 1/60 second give 1, both in the first game and after a retry.
        Assert.Equal(1f, SettingsScript.gameTimer, 3);
        Die();
        Run("click RetryButton", "click StartButton", "wait 60");
        Assert.Equal(1f, SettingsScript.gameTimer, 3);
    }

    [Fact]
    public void OptionButtonsToggleTheirSettingAndOverlay()
    {
        // Toggling an option off enables its overlay; overlays are listed in creation order.
        Assert.Contains("disabled=TeleportLocatorDisabled,EasyModeDisabled,AimAssistDisabled score=0 locator=False easy=False assist=False",
            Run("click TeleportLocatorButton", "click EasyModeButton", "click AimAssistButton"));
        Assert.Contains("disabled=EasyModeDisabled,AimAssistDisabled score=0 locator=True", Run("click TeleportLocatorButton"));
    }

    [Fact]
    public void MenusSelectForTheGamepadAndButtonsChangeScene()
    {
        // One frame lets the menu react to the gamepad being connected or removed.
        Assert.Contains("cursor=hidden selected=Start", Run("gamepad on", "wait 1"));
        Assert.Contains("cursor=shown selected=none", Run("gamepad off", "wait 1"));
        Assert.StartsWith("scene=MainGame", Run("click StartButton"));
        Die();
        Assert.Contains("cursor=hidden selected=Retry", Run("gamepad on", "wait 1"));
        Assert.StartsWith("scene=StartMenu", Run("click RetryButton"));
        Run("click ExitButton");
        Assert.True(Host.quit);
    }

    [Fact]
    public void PlayerMovesByKeyboardThenByGamepad()
    {
        Run("click StartButton", "key playerKeyboardMovement 1 0", "wait 30");
        Assert.True(Position("Player").x > 1 && Position("Player").y == 0);
        Run("gamepad on", "key playerGamepadMovementY 1", "wait 60");
        Assert.True(Position("Player").y > 2);
    }

    [Fact]
    public void PhoneJoystickMovesThePlayerUntilReleased()
    {
        Host.Begin(true);
        Run("click StartButton", "touch 150 150", "drag 150 250", "wait 30");
        // A touch at the joystick's centre (150, 150) and a drag 100 pixels up, one handle range,
        // give input (0, 1): straight up.
        Assert.True(Position("Player").y > 1 && Position("Player").x == 0);
        Run("release", "wait 30");
        float y = Position("Player").y;
        Run("wait 30");
        // The first 30 frames after release let the player settle; over the next 30 it stays put.
        Assert.Equal(y, Position("Player").y, 2);
    }

    [Fact]
    public void JoystickAxisOptionsAndPlacementTypes()
    {
        Host.Begin(true);
        Run("click StartButton", "touch 450 150");
        Joystick stick = Find("Joystick").GetComponent<Joystick>();
        // Offset (300, 0) over a range of 100 is 3, clamped to (1, 0); a Fixed joystick stays at
        // (150, 150).
        Assert.Equal((1f, 0f, new Vector3(150, 150, 0)), (stick.Horizontal, stick.Vertical, Position("Joystick")));
        // Offset (50, 50) over 100 is (0.5, 0.5), length 0.71, so it is not clamped, and each axis
        // option zeroes one axis.
        Run("drag 200 200");
        Set(stick, "axisOptions", AxisOptions.Vertical);
        Assert.Equal((0f, 0.5f), (stick.Horizontal, stick.Vertical));
        Set(stick, "axisOptions", AxisOptions.Horizontal);
        Assert.Equal((0.5f, 0f), (stick.Horizontal, stick.Vertical));
        Set(stick, "joystickType", JoystickType.Floating);
        // A Floating joystick recentres at the touch, (300, 300); the drag offset of 2 is clamped
        // to 1 without moving it.
        Run("touch 300 300", "drag 500 300");
        Assert.Equal((1f, new Vector3(300, 300, 0)), (stick.Horizontal, Position("Joystick")));
        Set(stick, "joystickType", JoystickType.Dynamic);
        // A Dynamic joystick moves by (2 - 1) * 100 = 100 pixels toward the pointer, from 300 to
        // 400.
        Run("drag 500 300");
        Assert.Equal((1f, new Vector3(400, 300, 0)), (stick.Horizontal, Position("Joystick")));
    }

    [Fact]
    public void PlayerAimsByMouseOrStick()
    {
        // The click turns aim assist off; mouse (700, 330) is world (5, 0.5), whose angle of 5.71
        // degrees less 90 gives 275.71.
        Run("click AimAssistButton", "click StartButton", "mouse 700 330", "wait 1");
        Assert.Equal(275.71f, Rotation(), 2);
        Run("gamepad on", "key playerGamepadLookX -1", "wait 1");
        // A stick at (-1, 0) points at 180 degrees, which less 90 gives 90.
        Assert.Equal(90f, Rotation(), 3);
    }

    [Fact]
    public void AimAssistSnapsOnlyWithinAngleAndDistance()
    {
        Run("click StartButton", "mouse 700 330", "wait 1");
        // With assist on, the same 5.71 degree aim lies within 30 degrees of the melee enemy at
        // (3, 0), so it snaps to 270.
        Assert.Equal(270f, Rotation(), 3);
        Run("mouse 700 600", "wait 1");
        // World (5, 5) is at 45 degrees, beyond 30 degrees from either enemy, so the aim stays at
        // 45 - 90, which is 315.
        Assert.Equal(315f, Rotation(), 3);
        // From x -8.1 the enemies are 11.1 and 5.1 units away, both beyond 5, so there is no snap;
        // the mouse at world (5, 0.5) is at 2.2 degrees from there, giving 272.2.
        Find("Player").transform.position = new Vector3(-8.1f, 0, 0);
        Run("mouse 700 330", "wait 1");
        Assert.Equal(272.2f, Rotation(), 1);
    }

    [Fact]
    public void TeleportJumpsAlongMovementAndShowsTheLocatorWhileCooling()
    {
        // Moving up, a teleport lands about one unit up.
        Run("click StartButton", "key playerKeyboardMovement 0 1", "key playerTeleport 1", "wait 1", "key playerKeyboardMovement 0 0");
        Assert.InRange(Position("Player").y, 1, 1.05f);
        Assert.Contains("indicator=shown", Run("wait 1"));
        // A second teleport during the cooldown does not happen, so y stays near 1 after another
        // frame of movement.
        Run("key playerKeyboardMovement 0 1", "wait 1", "key playerKeyboardMovement 0 0", "key playerTeleport 0");
        Assert.InRange(Position("Player").y, 1, 1.1f);
        Assert.Contains("indicator=hidden", Run("wait 60"));
        Host.Begin(false);
        // With the locator off, the indicator stays hidden even while cooling.
        Assert.Contains("indicator=hidden", Run("click TeleportLocatorButton", "click StartButton", "key playerTeleport 1", "wait 2"));
    }

    [Fact]
    public void LongTeleportJumpsFurtherAndCoolsDownLonger()
    {
        Host.Begin(true);
        // Three times the distance puts x near 3; twice the 1 second cooldown is 120 frames, so
        // the indicator still shows at 101 frames and is gone by 131.
        Run("click StartButton", "key playerKeyboardMovement 1 0", "click LongTeleportButtonPressed", "wait 1", "key playerKeyboardMovement 0 0");
        Assert.InRange(Position("Player").x, 3, 3.05f);
        Assert.Contains("indicator=shown", Run("wait 100"));
        Assert.Contains("indicator=hidden", Run("wait 30"));
    }

    [Fact]
    public void SwordExtendsWithTheEasySwordInEasyMode()
    {
        Run("click StartButton", "key playerAttack 1", "wait 1");
        // Easy mode is on by default, so only EasySword is active, extended to 1 + 1.5 = 2.5.
        Assert.Null(Find("Sword"));
        Assert.Equal(2.5f, Local("EasySword").y, 3);
    }

    [Fact]
    public void SwordRetractsAfterItsExtendTimeAndWaitsOutItsCooldown()
    {
        Run("click EasyModeButton", "click StartButton", "key playerAttack 1", "wait 1");
        Assert.Null(Find("EasySword"));
        // The normal sword extends from 0.8 by 1 to 1.8.
        Assert.Equal(1.8f, Local("Sword").y, 3);
        Run("wait 11");
        Assert.Equal(1.8f, Local("Sword").y, 3);
        // The 0.2 second extend time is 12 frames: still out after 12 frames, back by 14.
        Run("wait 2");
        Assert.Equal(0.8f, Local("Sword").y, 3);
        Run("wait 16");
        Assert.Equal(0.8f, Local("Sword").y, 3);
        // Held down, the attack comes back after the 0.5 second cooldown of 30 frames: not at 30,
        // out again by 33.
        Run("wait 3");
        Assert.Equal(1.8f, Local("Sword").y, 3);
    }

    [Fact]
    public void SwordOnEitherWeakspotScoresAndKillsThatEnemy()
    {
        // The easy sword tip at 2.5 is 0.5 from the melee weak spot at x 3, within their radii of
        // 0.3 + 0.3.
        Assert.Contains("enemies=1 score=1", Run("click StartButton", "key playerAttack 1", "wait 2", "key playerAttack 0"));
        // Mouse (100, 300) is world (-5, 0), toward the ranged enemy at x -3; the 40 frames
        // outlast the cooldown.
        Assert.Contains("enemies=0 score=2", Run("mouse 100 300", "wait 40", "key playerAttack 1", "wait 2"));
    }

    [Fact]
    public void ContactHurtsAndFlashesAPickupHealsAndDeathEndsTheGame()
    {
        Run("click StartButton", "wait 180");
        Touch("EnemyBullet");
        Assert.Equal(4, PlayerScript.health);
        // At least one of the next 45 frames shows the flash.
        Assert.Contains(Enumerable.Range(0, 45).Select(i => Run("wait 1")), status => status.Contains("flash=True"));
        Touch("HealthPickup");
        Assert.Equal(5, PlayerScript.health);
        Die();
        // Once health reaches 0 the game goes to the end menu, with the cursor shown.
        Assert.StartsWith("scene=EndMenu cursor=shown", Run("wait 1"));
    }

    [Fact]
    public void PickupsCapHealthAndHitsInsideTheInvulnerabilityWindowDoNoDamage()
    {
        Run("click StartButton");
        // A pickup at full health leaves it at 5 but is still used up.
        Touch("HealthPickup");
        Assert.Equal(5, PlayerScript.health);
        Assert.Null(Find("HealthPickup"));
        Touch("EnemyBullet");
        // The melee touch comes within the window opened by the bullet hit, so only one point is
        // lost.
        Touch("MeleeEnemy");
        Assert.Equal(4, PlayerScript.health);
        Run("wait 90");
        Touch("MeleeEnemy");
        Assert.Equal(3, PlayerScript.health);
    }

    [Fact]
    public void ScoreIsCarriedToTheEndMenuAndResetByTheNextGame()
    {
        Run("click StartButton", "key playerAttack 1", "wait 2", "key playerAttack 0");
        Die();
        // The score of 1 from the kill is still shown in the end menu.
        Assert.Matches("^scene=EndMenu .* score=1 ", Run("wait 10"));
        Assert.Contains("score=0", Run("click RetryButton", "click StartButton", "wait 1"));
    }

    [Fact]
    public void StarShowsWhileEitherAssistIsOn()
    {
        Run("click AimAssistButton", "click StartButton");
        Assert.True(Find("Star").GetComponent<SpriteRenderer>().enabled);
        Host.Begin(false);
        Run("click AimAssistButton", "click EasyModeButton", "click StartButton");
        // Aim assist alone off leaves the star shown while easy mode is on; with both off it is
        // hidden.
        Assert.False(Find("Star").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void PhoneShowsItsControlsMovesTheScoreAndWidensAimAndReach()
    {
        Run("click StartButton", "mouse 400 600", "wait 1", "click AttackButtonPressed", "wait 1");
        // Off the phone, mouse (400, 600) is world (0, 5), straight up, giving 0; the score keeps
        // x 700 and the hidden Attack button does nothing, leaving the easy sword at rest reach 1.
        Assert.Equal((0f, 700f, 1f), (Rotation(), Position("Score").x, Local("EasySword").y));
        Assert.Null(Find("Joystick"));
        Host.Begin(true);
        Run("click StartButton", "mouse 400 600", "wait 1", "click AttackButtonPressed", "wait 1");
        // On the phone the score is shifted 300 to the left, to x 400, and the Attack button
        // extends the easy sword.
        Assert.Equal((270f, 400f, 2.6875f), (Rotation(), Position("Score").x, Local("EasySword").y));
        Assert.NotNull(Find("Joystick"));
    }
}
