/*
 * Builds the two scenes that Engine loads by build index: scene 0 holds the MainMenu with an
 * inactive Loading child, and scene 1 holds the player with its feet, body, head, camera, canvas
 * and UI, plus an InstantiatePlatForm filled with templates and ranges. Register has to run before
 * Engine.LoadScene, because it fills Engine.Scenes in index order. BuildRound sets Player and
 * Generator before any foot is made, because Foot copies both into each foot's scripts. Templates
 * from Prefab stay inactive, so Engine.Step starts no script on them or on their children.
 */
using LPWAsset;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes, built from the game's classes and wired as the inspector would wire them.
/// Scene 1's level is built by InstantiatePlatForm itself, IsGenerate ticked with every section on.
/// Platforms have their pivot at their start: x scale is their length.
/// </summary>
public static class Scenes
{
    public static MainMenu Menu;
    /// <summary>
    /// BuildMenu clears this, so a non-null Player means the last scene built was a round; Program
    /// compares it with the round it last printed.
    /// </summary>
    public static PlayerController Player;
    public static InstantiatePlatForm Generator;

    /// <summary>
    /// Clears the list first, so a second call adds no extra builders and does not push the round
    /// to a higher index.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes.Clear();
        Engine.Scenes.Add(BuildMenu);
        Engine.Scenes.Add(BuildRound);
    }

    static void BuildMenu()
    {
        Menu = Make("MainMenu", null, Vector3.zero).AddComponent<MainMenu>();
        Menu.Loading = Make("Loading", Menu.transform, Vector3.zero);
        Menu.Loading.SetActive(false);
        Player = null;
    }

    static void BuildRound()
    {
        // z 1.5 is the middle of the 0 to 3 span that the full-depth platform surfaces cover.
        GameObject player = Make("Player", null, new Vector3(0, 0, 1.5f));
        // Turned about y, so the feet's local -x runs down the track (world +x).
        player.transform.rotation = new Quaternion(0, 1, 0, 0);
        Player = player.AddComponent<PlayerController>();
        player.AddComponent<AudioSource>();
        // One RaycastFoot serves both feet; each Foot call fills that side's front and rear probe
        // fields.
        RaycastFoot probes = player.AddComponent<RaycastFoot>();
        // Made before the feet, since Foot hands Generator to each foot's TriggerScript; made
        // after them, the feet would get the previous round's generator, or null.
        Generator = Make("Generator", null, Vector3.zero).AddComponent<InstantiatePlatForm>();
        // Under the half turn, local z 1 and -1 become world z 0.5 and 2.5: the right foot sits
        // over the 0 to 1 lane of SingleTilePlatForm and RightTile, the left over the 2 to 3 lane
        // of LeftTile, and both sit over the 0 to 3 platforms.
        GameObject right = Foot("Right", player.transform, 1, probes);
        GameObject left = Foot("Left", player.transform, -1, probes);
        GameObject body = Make("Body", player.transform, new Vector3(0, 0.5f, 0));
        // The Animator sits on Body itself, because Engine sends OnAnimatorIK only to scripts on
        // an object whose own Animator is enabled, and IkControl002 is on Body.
        body.AddComponent<Animator>();
        body.AddComponent<IkControl002>();
        GameObject head = Make("Head", player.transform, new Vector3(0, 4, 0));
        foreach (GameObject part in new[] { body, head })
        {
            part.AddComponent<Rigidbody>();
            part.AddComponent<HingeJoint>();
            // Both colliders start disabled, so the engine's raycasts and trigger checks pass over
            // body and head while they stay that way.
            part.AddComponent<BoxCollider>().enabled = false;
        }
        // With the head at world (0, 4, 1.5), this position gives CameraFollow an offset of (-4,
        // 4, -13.5) when it starts.
        GameObject camera = Make("Main Camera", null, new Vector3(-4, 8, -12));
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<CameraFollow>()._Target = head.transform;
        Transform canvas = Make("Canvas", null, Vector3.zero).transform;

        PlayerController pc = Player;
        pc._Speed = 10;
        pc._RightFoot = right.transform;
        pc._LeftFoot = left.transform;
        // Child indices follow the order in which Foot makes them: 0 front probe, 1 rear probe, 2
        // indicator, 3 sprite; adding a child earlier in Foot shifts these indices.
        pc._RightFootIndicator = right.transform.GetChild(2);
        pc._LeftFootIndicator = left.transform.GetChild(2);
        pc._RightFootSpriteRenderer = right.transform.GetChild(3).GetComponent<SpriteRenderer>();
        pc._LeftFootSpriteRenderer = left.transform.GetChild(3).GetComponent<SpriteRenderer>();
        pc._Head = head.transform;
        pc.colliders = new Collider[] { head.GetComponent<BoxCollider>() };
        pc._Camera = camera.transform;
        pc._Canvas = canvas;
        pc._TapButton = Make("TapButton", canvas, Vector3.zero);
        pc._DistanceSlider = Make("DistanceSlider", canvas, Vector3.zero).AddComponent<Slider>();
        // With maxValue 100, the Slider clamps every value written to it into the range 0 to 100.
        pc._DistanceSlider.maxValue = 100;
        pc._CurrentLevelText = Make("CurrentLevelText", canvas, Vector3.zero).AddComponent<Text>();
        pc._NextLevelText = Make("NextLevelText", canvas, Vector3.zero).AddComponent<Text>();
        pc._LevelText = Make("LevelText", canvas, Vector3.zero);
        pc._LevelText.AddComponent<Text>();
        Make("ScoreText", canvas, Vector3.zero).AddComponent<Text>().gameObject.AddComponent<ScoreText>();
        pc._AnimatedScorePrefab = Prefab("AnimatedScore");
        pc._AnimatedScorePrefab.AddComponent<Text>();
        Make("Shadow", pc._AnimatedScorePrefab.transform, Vector3.zero).AddComponent<Text>();
        pc._GameOverPrefab = Prefab("GameOver");
        pc._LevelCompletePrefab = Prefab("LevelCompleteParticles");
        pc._PerfectPrefabs = new[] { Prefab("Perfect"), Prefab("Great") };
        pc._PerFectColorsMaterials = new[] { new Material { name = "Pink" }, new Material { name = "Lime" }, new Material { name = "Gold" } };
        pc._DeathAudios = new[] { new AudioClip { name = "Death1" }, new AudioClip { name = "Death2" } };
        pc._FootSteps = new[] { new AudioClip { name = "Step1" }, new AudioClip { name = "Step2" } };
        pc._BackGroundColor = new[]
        {
            Palette(new Color(0.4f, 0.7f, 1f), "Blue Water", new Color(0.8f, 0.9f, 1f)),
            Palette(new Color(1f, 0.6f, 0.4f), "Orange Water", new Color(1f, 0.8f, 0.7f)),
            Palette(new Color(0.5f, 0.9f, 0.6f), "Green Water", new Color(0.8f, 1f, 0.8f)),
        };
        pc._LowPolyWaterScript = Make("Water", null, new Vector3(0, -2, 0)).AddComponent<LowPolyWaterScript>();
        pc._LowPolyWaterScript.gameObject.SetActive(false);
        pc._BackGroundParent = Make("BackGrounds", null, Vector3.zero).transform;
        pc._BackGroundPrefab = BackGround(null);
        pc._BackGroundPrefab.SetActive(false);
        // One inactive background is the template and one active copy goes under the parent; the
        // copy's GenerateBackGround box lies at world x 30 and z 1.5, so it fires for a foot
        // centred between x 29 and 31.
        BackGround(pc._BackGroundParent);

        InstantiatePlatForm g = Generator;
        g._PlatFormParent = Make("PlatForms", null, Vector3.zero).transform;
        g._EnemyParent = Make("Enemies", null, Vector3.zero).transform;
        // The starting platform: pivot at x -5 and length 10, so it runs from -5 to 5.
        Platform("PlatForm", g._PlatFormParent, new Vector3(-5, 0, 0), 10, 1.5f, 3);
        // This box has no parent and is centred at x 4 with size 1 by 8 by 3, so a foot's unit box
        // overlaps it once the foot's centre passes x 3 (|x - 4| * 2 < 1 + 1), one unit before the
        // starting platform ends.
        Trigger("PlatFormCollider", null, new Vector3(4, 2, 1.5f), new Vector3(1, 8, 3));
        // The chained assignment turns on all six section flags.
        g.IsSimpleModule = g.IsSingleTile = g.IsEnemy = g.IsTile = g.IslevelComplete = g.IsGenerate = true;
        g._PlatFormPrefab = Platform("PlatForm", null, Vector3.zero, 1, 1.5f, 3);
        // Both effect fields share one template.
        g._EffectPrefab = g._EffectSingleTilePrefab = Prefab("Effect");
        for (int i = 0; i < 3; i++)
        {
            Make("Effect" + i, g._EffectPrefab.transform, Vector3.zero);
        }
        g._ActiveModules = 2;
        g._DistanceMinRange = 2;
        g._DistanceMaxRange = 4;
        g._WidthMinRange = 6;
        g._WidthMaxRange = 10;
        g._SingleTilePlatFormPrefab = Platform("SingleTilePlatForm", null, Vector3.zero, 1, 0.5f, 1);
        g._NoOfSingleTileModules = 2;
        g._DisSingleTileMinRange = 2;
        g._DisMaxSingleTileRange = 3;
        g._WidthSingleTileMinRange = 4;
        g._WidthSingleTileMaxRange = 6;
        g._EnemyPrefab = Prefab("Enemy");
        g._NoOfEnemyModules = 1;
        g._DisMinRange = 3;
        g._DisMaxRange = 4;
        g._WidthMinimumRange = 6;
        g._WidthMaximumRange = 8;
        g._TilesPlatFormPrefab = Prefab("TilePlatForm");
        g._LeftTilePrefab = Platform("LeftTile", null, Vector3.zero, 1, 2.5f, 1);
        g._RightTilePrefab = Platform("RightTile", null, Vector3.zero, 1, 0.5f, 1);
        // GetChild(0) is the surface box that Platform made, so each tile's MeshRenderer sits on
        // the same object as its BoxCollider.
        g._LeftTilePrefab.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();
        g._RightTilePrefab.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();
        g._EffectTilePrefab = Prefab("TileEffect");
        g._Materials = new[] { new Material { name = "Red Tile" }, new Material { name = "White Tile" } };
        g._NoOfTileModules = 2;
        g._WidthMainMinRange = 5;
        g._WidthMainMaxRange = 10;
        // Ten units long, like the starting platform; its Animator starts disabled, so Engine
        // sends no OnAnimatorIK to scripts on it.
        g._LevelCompletePrefab = Platform("LevelComplete", null, Vector3.zero, 10, 1.5f, 3);
        g._LevelCompletePrefab.AddComponent<Animator>().enabled = false;
        // In the 10-long piece, the engine sizes this box by lossyScale: 0.9 × 10 = 9 wide around
        // local x 5.5, so it spans from the piece start + 1 to + 10.
        Trigger("LevelCompleteCollider", g._LevelCompletePrefab.transform, new Vector3(0.55f, 2, 1.5f), new Vector3(0.9f, 8, 3));
        g._LC_MinDistanceRange = 2;
        g._LC_MaxDistanceRange = 3;
    }

    /// <summary>A foot with its collider, its two probes (front, rear), indicator and sprite.</summary>
    static GameObject Foot(string side, Transform player, float z, RaycastFoot probes)
    {
        GameObject foot = Make(side + "Foot", player, new Vector3(0, 0.08f, z));
        foot.AddComponent<BoxCollider>();
        foot.AddComponent<Rigidbody>().isKinematic = true;
        TriggerScript trigger = foot.AddComponent<TriggerScript>();
        trigger._PlayerControllerScript = Player;
        trigger._InstantiatePlatFormScript = Generator;
        // Under the half turn, local x flips: the front probe at local -0.4 ends 0.4 ahead in
        // world +x, and the rear probe ends 0.4 behind.
        GameObject front = Make(side + "Front", foot.transform, new Vector3(-0.4f, 0, 0));
        GameObject rear = Make(side + "Rear", foot.transform, new Vector3(0.4f, 0, 0));
        GameObject indicator = Make(side + "FootIndicator", foot.transform, new Vector3(0, 0.1f, 0));
        indicator.AddComponent<SpriteRenderer>();
        ColorAnimation pulse = indicator.AddComponent<ColorAnimation>();
        pulse._StartColor = new Color(1, 1, 1);
        pulse._EndColor = new Color(1, 0.8f, 0);
        // Both the indicator and its pulse start off, and ColorAnimation's Start only runs once
        // the object is active and the script is enabled.
        pulse.enabled = false;
        indicator.SetActive(false);
        Make(side + "FootSprite", foot.transform, Vector3.zero).AddComponent<SpriteRenderer>();
        // Only the sign of z picks the side: a positive z fills the right-foot probe fields.
        if (z > 0)
        {
            probes._RF_F = front;
            probes._RF_R = rear;
        }
        else
        {
            probes.LF_F = front;
            probes._LF_R = rear;
        }
        probes.Ray_Length = 3;
        probes._PlayerControllerScript = Player;
        return foot;
    }

    /// <summary>A piece with its pivot at its start; child 0, named "PlatForm", is its surface box, its top at the root's y.</summary>
    static GameObject Platform(string name, Transform parent, Vector3 position, float length, float laneZ, float depth)
    {
        // A null parent yields an inactive template at the origin, ignoring position; otherwise a
        // live piece is placed under the parent.
        GameObject piece = parent == null ? Prefab(name) : Make(name, parent, position);
        piece.transform.localScale = new Vector3(length, 1, 1);
        // For length 10 at x -5, the child's local x 0.5 lands at world x 0 and its x scale
        // becomes 10, so the box spans -5 to 5; local y -0.5 with height 1 puts its top at the
        // root's y, and laneZ 1.5 with depth 3 spans z 0 to 3.
        Make("PlatForm", piece.transform, new Vector3(0.5f, -0.5f, laneZ), new Vector3(1, 1, depth)).AddComponent<BoxCollider>();
        return piece;
    }

    static GameObject BackGround(Transform parent)
    {
        GameObject piece = Make("BackGround", parent, new Vector3(0, 0, 1.5f));
        Trigger("GenerateBackGround", piece.transform, new Vector3(30, 2, 0), new Vector3(1, 8, 3));
        return piece;
    }

    static BackGroundColorHandler Palette(Color camera, string water, Color fog) =>
        new BackGroundColorHandler { _CameraColor = camera, _WaterMaterial = new Material { name = water }, _FogColor = fog };

    /// <summary>
    /// The box takes the object's own scale, because the engine sizes colliders by lossyScale;
    /// isTrigger makes it the trigger side in Engine.Triggers.
    /// </summary>
    static void Trigger(string name, Transform parent, Vector3 position, Vector3 size) =>
        Make(name, parent, position, size).AddComponent<BoxCollider>().isTrigger = true;

    /// <summary>An inactive template; copies come out active.</summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = Make(name, null, Vector3.zero);
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// The parent is set before the local values, so they are relative to that parent, or world
    /// values when it is null; rotation is reset and scale defaults to one.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition, Vector3? localScale = null)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = localPosition;
        made.transform.localRotation = Quaternion.identity;
        made.transform.localScale = localScale ?? Vector3.one;
        return made;
    }
}
