using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test goes through the scenes that the example builds, stepped as the example steps them;
/// the level is the README's level 1.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new GameTests for every test, so this writer holds only the current test's
    /// output.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Debug.Log and the stubs write to Console, so without this redirect Lines and Count would
        // see nothing.
        System.Console.SetOut(output);
        // PlayerPrefs is a static dictionary that outlives each test, so a level saved by an
        // earlier test would otherwise change this round.
        PlayerPrefs.DeleteAll();
        // The fixed seed makes the generated level and the draws repeat, which the exact piece
        // names and the press sequences below rely on.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    static PlayerController Player => Scenes.Player;
    static Transform PlatForms => Scenes.Generator._PlatFormParent;
    /// <summary>
    /// The finish is the platform parent's last child, so this gives the newest platform once
    /// endless generation has added one.
    /// </summary>
    static Transform Finish => PlatForms.GetChild(PlatForms.GetChildCount() - 1);

    /// <summary>
    /// After this one step the tests expect the level built and Player available.
    /// </summary>
    static void Round()
    {
        Engine.LoadScene(1);
        Program.Step();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Program.Step();
        }
    }

    /// <summary>
    /// Each value is one tap held that many seconds, done in order, so Presses(1.2f, 2.2f) is two
    /// steps in a row.
    /// </summary>
    static void Presses(params float[] held)
    {
        foreach (float seconds in held)
        {
            Program.Press(seconds);
        }
    }

    /// <summary>
    /// TrimEntries also drops the carriage return of a Windows line end, so exact comparisons work
    /// on either platform.
    /// </summary>
    string[] Lines() => output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);

    /// <summary>
    /// Exact matches only, so a result of 1 shows a message was written once and not repeated.
    /// </summary>
    int Count(string line) => Lines().Count(l => l == line);

    [Fact]
    public void MainMenu_InitialisesTheSdksAndPlayLoadsTheRound()
    {
        Engine.LoadScene(0);
        Program.Step();
        // The whole output is compared, so this also shows nothing else was written and that the
        // SDKs start in this order.
        Assert.Equal(new[] { "GameAnalytics: initialized", "Ads: initialized", "Ads: banner hidden", "Firebase event: Game Started", "GameAnalytics design: Game Started" }, Lines());

        Scenes.Menu.PlayButton();
        // The loading object shows at once, before the next step loads the round.
        Assert.True(Scenes.Menu.Loading.activeSelf);
        Program.Step();
        Assert.NotNull(Player);
    }

    [Fact]
    public void RoundStart_SeedsPrefsOnlyWhenAbsentAndResetsTheRound()
    {
        Round();
        Assert.Equal(1, PlayerPrefs.GetInt(StaticVariables.LevelPref));

        // Prefs are seeded only when absent: the saved level 3 survives the second Round, while
        // the failed flag and the changed gravity are reset.
        PlayerPrefs.SetInt(StaticVariables.LevelPref, 3);
        StaticVariables.IslevelFailed = true;
        Physics.gravity = new Vector3(0, -100, 0);
        Round();
        Assert.Equal(3, PlayerPrefs.GetInt(StaticVariables.LevelPref));
        Assert.Equal(3, StaticVariables.levelId);
        Assert.False(StaticVariables.IslevelFailed);
        Assert.Equal(-9.8f, Physics.gravity.y);
        // The next level shown is the saved level plus one, so 3 gives 4.
        Assert.Equal(new[] { "3", "4", "Level 3" }, new[] { Player._CurrentLevelText.text, Player._NextLevelText.text, Player._LevelText.GetComponent<Text>().text });
        Assert.True(Player._RightFootIndicator.gameObject.activeSelf && Player._RightFootIndicator.GetComponent<ColorAnimation>().enabled);
        // One banner per Round, and there were two Rounds.
        Assert.Equal(2, Count("Ads: banner shown at BOTTOM"));
    }

    [Fact]
    public void BackGroundPalette_TakesTheNextEntryAndWraps()
    {
        StaticVariables.ColorId = 2;
        Round();
        // With ColorId 2 the round uses palette entry 2, and the stored id then wraps to 0.
        BackGroundColorHandler entry = Player._BackGroundColor[2];
        Assert.Equal(entry._CameraColor, Player._Camera.GetComponent<Camera>().backgroundColor);
        Assert.Same(entry._WaterMaterial, Player._LowPolyWaterScript.material);
        Assert.Equal(entry._FogColor, RenderSettings.fogColor);
        Assert.Equal(0, StaticVariables.ColorId);
        Assert.True(Player._LowPolyWaterScript.gameObject.activeSelf);
    }

    [Fact]
    public void Step_MovesTheActiveFootForwardThenSettlesItAndMovesTheIndicator()
    {
        Round();
        Player.OnTapDown();
        // Holding for 25 frames carries the right foot to x 5 and lifts it above 1.4, while the
        // left foot stays at 0.
        Frames(25);
        Assert.Equal(5, Player._RightFoot.position.x, 2);
        Assert.True(Player._RightFoot.localPosition.y > 1.4f);
        Assert.Equal(0, Player._LeftFoot.position.x, 2);

        Player.OnTapUp();
        // After release the foot settles at height 0.08 and the indicator passes to the left foot.
        Frames(50);
        Assert.Equal(5, Player._RightFoot.position.x, 2);
        Assert.Equal(0.08, Player._RightFoot.localPosition.y, 2);
        Assert.True(Player._LeftFootIndicator.gameObject.activeSelf && Player._LeftFootIndicator.GetComponent<ColorAnimation>().enabled);
        Assert.False(Player._RightFootIndicator.gameObject.activeSelf);

        Program.Press(0.3f);
        // A 0.3 second press now moves the left foot to x 3.
        Assert.Equal(3, Player._LeftFoot.position.x, 2);
    }

    [Fact]
    public void Overstretch_FailsTheLevelOnce()
    {
        Round();
        // A 2.2 second press from the start overstretches; counting "Stretced" shows the failure
        // is reported once however long the hold lasts.
        Program.Press(2.2f);
        Assert.True(StaticVariables.IslevelFailed);
        Assert.Equal(1, Count("Stretced"));
    }

    [Fact]
    public void LandingCheck_OneProbeIsEnoughAndAFootInAGapFailsOnce()
    {
        Round();
        // The right foot ends at 5: its rear probe is on the start platform, its front one over the gap.
        Program.Press(0.5f);
        Assert.False(StaticVariables.IslevelFailed);

        // The second press puts a foot over the gap, and each failure message appears once.
        Program.Press(0.6f);
        Assert.True(StaticVariables.IslevelFailed);
        Assert.Equal(1, Count("fail method"));
        Assert.Equal(1, Count("imapct failure"));
    }

    [Fact]
    public void LandingCheck_AFootSetDownOnWhatIsNoPlatformFails()
    {
        Round();
        // Renaming the start platform's first child means the landing check no longer sees a
        // platform there, so even a short press fails.
        PlatForms.GetChild(0).GetChild(0).name = "Rock";
        Program.Press(0.3f);
        Assert.True(StaticVariables.IslevelFailed);
    }

    [Fact]
    public void LevelFailed_SwitchesToTheRagdollAndRestarts()
    {
        Round();
        GameObject particle = new GameObject("Particle");
        // A particle registered as active must be hidden when the level fails.
        Player._ActiveParticles.Add(particle);
        Program.Press(0.6f);

        // The four lines after "fail method" fix the order of analytics, Firebase, haptic and
        // impact messages.
        Assert.Equal(new[] { "GameAnalytics progression: Fail Level Failed, score 0", "Firebase event: Level Status, Level Failed = 0", "Haptic: Failure", "imapct failure" },
            Lines().SkipWhile(l => l != "fail method").Skip(1).Take(4));
        Assert.Contains(Assert.Single(Player._AudioSource.played), Player._DeathAudios);
        Assert.False(particle.activeInHierarchy);
        Assert.False(Player._TapButton.activeSelf);
        // The ragdoll: joint limits off, colliders on, gravity on every rigidbody, feet no longer
        // kinematic, head mass 5 and world gravity -100.
        Assert.All(Player.GetComponentsInChildren(typeof(HingeJoint)), c => Assert.False(((HingeJoint)c).useLimits));
        Assert.All(Player.GetComponentsInChildren(typeof(BoxCollider)), c => Assert.True(((BoxCollider)c).enabled));
        Assert.All(Player.GetComponentsInChildren(typeof(Rigidbody)), c => Assert.True(((Rigidbody)c).useGravity));
        Assert.False(Player._RightFoot.GetComponent<Rigidbody>().isKinematic || Player._LeftFoot.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(5, Player._Head.GetComponent<Rigidbody>().mass);
        Assert.Equal(-100, Physics.gravity.y);
        Assert.False(Player._Camera.GetComponent<CameraFollow>().enabled);
        Assert.Equal("GameOver(Clone)", Player._Camera.GetChild(0).name);
        Assert.False(Player._RightFootSpriteRenderer.gameObject.activeSelf || Player._LeftFootSpriteRenderer.gameObject.activeSelf);
        Rigidbody pushed = Player.colliders[0].GetComponent<Rigidbody>();
        // The stub's Rigidbody only sums forces, so the difference across one step is the push
        // that step added, of magnitude 100.
        Vector3 before = pushed.force;
        Program.Step();
        Assert.Equal(100, (pushed.force - before).magnitude, 3);

        PlayerController failed = Player;
        // Within 60 frames the round has restarted with a new player and a cleared failure flag.
        Frames(60);
        Assert.NotSame(failed, Player);
        Assert.False(StaticVariables.IslevelFailed);
    }

    [Fact]
    public void LevelComplete_AFootReachingTheFinishSavesTheNextLevelAndRestarts()
    {
        Round();
        Transform finish = Finish;
        // With seed 7 these eight presses walk the level up to the finish.
        Presses(1.2f, 2.2f, 1.9f, 1.7f, 1.9f, 1.3f, 1.4f, 2.0f);

        Assert.True(StaticVariables.IsLevelCompleted);
        Assert.Equal(new[] { "Firebase event: Level Status, Level Completed = 0", "GameAnalytics progression: Complete game, score 0", "Haptic: Success", "Succes impact", "GameAnalytics design: levelComp1 = 1" },
            Lines().SkipWhile(l => !l.Contains("Level Completed")).Take(5));
        Assert.False(Player._TapButton.activeSelf);
        Assert.Equal("LevelCompleteParticles(Clone)", Player._Camera.GetChild(0).name);
        Assert.True(finish.GetComponent<Animator>().enabled);

        // Within 100 frames level 2 is saved and the reloaded round shows it.
        Frames(100);
        Assert.Equal(2, PlayerPrefs.GetInt(StaticVariables.LevelPref));
        Assert.Equal("Level 2", Player._LevelText.GetComponent<Text>().text);
    }

    [Fact]
    public void LevelComplete_AfterLevelFiftyGoesBackToTheTestLevel()
    {
        PlayerPrefs.SetInt(StaticVariables.LevelPref, 50);
        Round();
        // Starting the completion coroutine at the finish's collider skips the walk; from level 50
        // the saved level becomes the test level rather than 51.
        Player.StartCoroutine(Player.LevelCompleteCoroutine(Finish.GetChild(1).GetComponent<BoxCollider>()));
        Frames(150);
        Assert.Equal(Player._TestLevelID, PlayerPrefs.GetInt(StaticVariables.LevelPref));
    }

    [Fact]
    public void Restart_ShowsARewardedVideoOnEveryFifthLevelAndReloadsAtTheSavedLevel()
    {
        PlayerPrefs.SetInt(StaticVariables.LevelPref, 5);
        Round();
        // At saved level 5 a restart requests a rewarded video, and the reload stays at level 5.
        Player.RestartButton();
        Frames(2);
        Assert.Equal(1, Count("Ads: rewarded video requested"));
        Assert.Equal("Level 5", Player._LevelText.GetComponent<Text>().text);

        PlayerPrefs.SetInt(StaticVariables.LevelPref, 4);
        StaticVariables.levelId = 4;
        // At level 4 the same restart requests an interstitial instead.
        Player.RestartButton();
        Frames(2);
        Assert.Equal(1, Count("Ads: interstitial requested"));
        Assert.Equal("Level 4", Player._LevelText.GetComponent<Text>().text);
    }

    [Fact]
    public void BackGround_AFootOnTheTriggerAddsAPieceAndTheOldestGoesFromTheFourthOn()
    {
        Round();
        Transform backs = Player._BackGroundParent;
        Transform first = backs.GetChild(0);
        // The third press takes the right foot past the trigger at x 30.
        Presses(1.2f, 2.2f, 1.9f);
        // One piece has been added, 100 units on from the first.
        Assert.Equal(2, backs.GetChildCount());
        Assert.Equal(100, backs.GetChild(1).position.x, 2);

        Player.InstantiateBackGround();
        Player.InstantiateBackGround();
        // Two more calls make four pieces, and the first is still there, since removal starts only
        // with the fourth piece.
        Program.Step();
        Assert.Same(first, backs.GetChild(0));
        Player.InstantiateBackGround();
        // The step lets the end-of-frame destroy take effect; the oldest piece is gone and 100 to
        // 400 remain.
        Program.Step();
        Assert.Equal(new[] { 100f, 200f, 300f, 400f }, Enumerable.Range(0, 4).Select(i => backs.GetChild(i).position.x));
    }

    [Fact]
    public void EndlessPlatform_TheColliderGoesAndOnePlatformFollowsTheLastPiece()
    {
        Round();
        Transform finish = Finish;
        Program.Press(0.5f);
        // The first press removes the finish's collider and adds one platform, so 9 pieces become
        // 10.
        Assert.Equal(10, PlatForms.GetChildCount());
        Transform added = Finish;
        Assert.Equal("PlatForm(Clone)", added.name);
        // The new platform starts 2 to 4 units past the old finish's end, its x plus its width.
        Assert.InRange(added.position.x - (finish.position.x + finish.localScale.x), 2, 4);
        Program.Press(0.4f);
        // A second press adds nothing, so the platform is added once.
        Assert.Equal(10, PlatForms.GetChildCount());
    }

    [Fact]
    public void LevelGeneration_BuildsEachSectionInOrder()
    {
        Round();
        Transform[] pieces = Enumerable.Range(0, PlatForms.GetChildCount()).Select(PlatForms.GetChild).ToArray();
        // Nine pieces in order: start platform, two plain, two single-tile, plain, two tile and
        // the finish.
        Assert.Equal(new[] { "PlatForm", "PlatForm(Clone)", "PlatForm(Clone)", "SingleTilePlatForm(Clone)", "SingleTilePlatForm(Clone)", "PlatForm(Clone)", "TilePlatForm(Clone)", "TilePlatForm(Clone)", "LevelComplete(Clone)" },
            pieces.Select(p => p.name));
        // Plain pieces 1, 2 and 5 each hold an effect two levels down.
        Assert.All(new[] { 1, 2, 5 }, i => Assert.Equal("Effect(Clone)", pieces[i].GetChild(0).GetChild(0).name));
        Assert.Equal(new[] { 0f, 2f }, new[] { pieces[3].position.z, pieces[4].position.z });
        Transform enemy = Assert.Single(Enumerable.Range(0, Scenes.Generator._EnemyParent.GetChildCount()).Select(Scenes.Generator._EnemyParent.GetChild));
        // The single enemy sits at the end of piece 5, its x plus its width.
        Assert.Equal(pieces[5].position.x + pieces[5].localScale.x, enemy.position.x, 3);
        // Width 7 splits each lane in two; width 6 does not.
        Assert.Equal(new[] { 7f, 6f }, new[] { pieces[6].localScale.x, pieces[7].localScale.x });
        Assert.Equal(new[] { 4, 2 }, new[] { pieces[6].GetChildCount(), pieces[7].GetChildCount() });
        // Each lane splits 6 to 7 units in, and its second segment fills the rest of the platform.
        Assert.All(new[] { 0, 2 }, i =>
        {
            // Segment widths are fractions of the platform: 6/7 to 7/7 of 7 units, and the two
            // segments of a lane add up to 1.
            Assert.InRange(pieces[6].GetChild(i).localScale.x * 7, 6, 7);
            Assert.Equal(1, pieces[6].GetChild(i).localScale.x + pieces[6].GetChild(i + 1).localScale.x, 3);
        });
        // Enemy surfaces are red with no children, and the rest are white with one child.
        Assert.All(Enumerable.Range(0, 4).Select(pieces[6].GetChild).Select(t => t.GetChild(0)), surface => Assert.Equal(surface.name == "Enemy" ? "Red Tile, 0" : "White Tile, 1",
            surface.GetComponent<MeshRenderer>().material.name + ", " + surface.GetChildCount()));
        // The finish starts 2 to 3 units after the last tile platform ends.
        Assert.InRange(pieces[8].position.x - (pieces[7].position.x + pieces[7].localScale.x), 2, 3);
    }

    [Fact]
    public void LevelGeneration_BuildsOncePerTickAndRearmsWhenCleared()
    {
        Round();
        Frames(2);
        // Two more frames build nothing new, so a level is built once and not on every tick.
        Assert.Equal(9, PlatForms.GetChildCount());
        // Clearing IsGenerate for one step and setting it again builds a second level: 8 more
        // pieces, 17 in all.
        Scenes.Generator.IsGenerate = false;
        Program.Step();
        Scenes.Generator.IsGenerate = true;
        Frames(2);
        Assert.Equal(17, PlatForms.GetChildCount());
    }

    [Fact]
    public void DistanceSlider_FollowsTheHeadUntilItsMaximumOrAFailure()
    {
        Round();
        Player._Head.position = new Vector3(40, 4, 1.5f);
        Program.Step();
        // The slider takes the head's x, here 40.
        Assert.Equal(40, Player._DistanceSlider.value);

        StaticVariables.IslevelFailed = true;
        Player._Head.position = new Vector3(50, 4, 1.5f);
        Program.Step();
        // While the level is failed it keeps 40 and ignores the head.
        Assert.Equal(40, Player._DistanceSlider.value);

        StaticVariables.IslevelFailed = false;
        Player._Head.position = new Vector3(150, 4, 1.5f);
        Program.Step();
        Player._Head.position = new Vector3(60, 4, 1.5f);
        Program.Step();
        // At x 150 it stops at its maximum of 100 and stays there when the head goes back to 60.
        Assert.Equal(100, Player._DistanceSlider.value);
    }

    [Fact]
    public void ScoreText_ShowsTheScoreEveryFrame()
    {
        Round();
        StaticVariables.Score = 42;
        Program.Step();
        // The score is written into the text on the next step.
        Assert.Equal("42", Player._Canvas.GetComponentsInChildren(typeof(ScoreText))[0].GetComponent<Text>().text);
    }

    [Fact]
    public void IkGoals_ComeFromTheCastsAndAMissKeepsTheLastHit()
    {
        Round();
        IkControl002 ik = (IkControl002)Player.GetComponentsInChildren(typeof(IkControl002))[0];
        Animator animator = ik.GetComponent<Animator>();
        // The left hand's goal is at height 0, on the ground its cast hit.
        Assert.Equal(0, ik._LHPos.y, 3);
        Assert.Equal(new[] { ik._RHPos, ik._LHPos, ik._RFPos, ik._LFPos },
            new[] { AvatarIKGoal.RightHand, AvatarIKGoal.LeftHand, AvatarIKGoal.RightFoot, AvatarIKGoal.LeftFoot }.Select(animator.GetIKPosition));
        // The forward foot casts have hit nothing yet, so those goals are not pulled to the origin.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f },
            new[] { AvatarIKGoal.RightHand, AvatarIKGoal.LeftHand, AvatarIKGoal.RightFoot, AvatarIKGoal.LeftFoot }.Select(animator.GetIKPositionWeight));
        Assert.Equal(1, animator.GetIKRotationWeight(AvatarIKGoal.LeftHand));

        // Both hand casts now end over the gap after the start platform.
        Vector3 held = ik._LHPos;
        ik.transform.position = new Vector3(6.4f, 0.5f, 1.5f);
        Program.Step();
        Assert.Equal(held, ik._LHPos);
    }

    [Fact]
    public void Draws_GiveEachIndexOnceBeforeTheBagRefills()
    {
        Round();
        // Three draws give 0, 1 and 2 in some order, so no index repeats before the three are
        // used.
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(_ => Player.CalCulateRandomNo()).OrderBy(i => i));
        Assert.Equal(3, Player._Unique.Count);
        // The particle draws work the same way over two indices.
        Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, 2).Select(_ => Player.CalCulateRandomNoParticle()).OrderBy(i => i));
        Assert.Equal(2, Player._UniqueParticle.Count);
    }

    [Fact]
    public void AnimatedScoreText_IsACopyFirstUnderTheCanvasShowingTheText()
    {
        Round();
        Player.InstantiateText("+5");
        // The copy is placed first under the canvas, and its own text and its child's text both
        // show "+5".
        Transform copy = Player._Canvas.GetChild(0);
        Assert.Equal("AnimatedScore(Clone)", copy.name);
        Assert.Equal(new[] { "+5", "+5" }, new[] { copy.GetComponent<Text>().text, copy.GetChild(0).GetComponent<Text>().text });
    }

    [Fact]
    public void Sounds_PlayAClipOfTheirArray()
    {
        Round();
        Player.PlayDeathSound();
        Player.PlayFootStepsSound();
        // Each sound goes through the one AudioSource, in call order.
        Assert.Contains(Player._AudioSource.played[0], Player._DeathAudios);
        Assert.Contains(Player._AudioSource.played[1], Player._FootSteps);
    }

    [Fact]
    public void CameraFollowAndIndicatorColour_RunOnlyWhileEnabled()
    {
        Round();
        Transform camera = Player._Camera;
        Vector3 start = camera.position;
        Player._Head.position += new Vector3(10, 0, 0);
        Program.Step();
        // The camera moves with the head, 10 units in x.
        Assert.Equal(start.x + 10, camera.position.x, 3);
        camera.GetComponent<CameraFollow>().enabled = false;
        Player._Head.position += new Vector3(10, 0, 0);
        Program.Step();
        // Once CameraFollow is disabled, a further move of the head leaves the camera where it
        // was.
        Assert.Equal(start.x + 10, camera.position.x, 3);

        SpriteRenderer sprite = Player._RightFootIndicator.GetComponent<SpriteRenderer>();
        Color before = sprite.color;
        Program.Step();
        // While ColorAnimation is enabled the indicator's colour changes on each step, and it is
        // held once the component is disabled.
        Assert.NotEqual(before, sprite.color);
        Player._RightFootIndicator.GetComponent<ColorAnimation>().enabled = false;
        before = sprite.color;
        Program.Step();
        Assert.Equal(before, sprite.color);
    }

    [Fact]
    public void Reset_ClearsTheRoundAndKeepsLevelAndColour()
    {
        StaticVariables.IslevelFailed = StaticVariables.IsLevelCompleted = true;
        StaticVariables.Score = 9;
        StaticVariables.levelId = 7;
        StaticVariables.ColorId = 2;
        // Reset clears the round's flags and score but keeps levelId 7 and ColorId 2.
        StaticVariables.Reset();
        Assert.False(StaticVariables.IslevelFailed || StaticVariables.IsLevelCompleted);
        Assert.Equal(0, StaticVariables.Score);
        Assert.Equal(new[] { 7, 2 }, new[] { StaticVariables.levelId, StaticVariables.ColorId });
    }
}
