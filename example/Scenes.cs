// The host's scene set-up, standing in for the game's two Unity scenes: build index 0 (loading) and
// 1 (the game), made of the game's real classes with every public field wired as the scene would.
// Art is blank placeholders; positions are plain numbers on open ground.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Build runs as Host.setUp, so Host.Open calls it after clearing the scene's lists. The static
/// fields let the host's command loop reach the parts it made.
/// </summary>
public static class Scenes
{
    // The game scene's parts that the host drives; null while scene 0 is open.
    public static GameControl game;
    /// <summary>
    /// Build clears only game. These fields keep the last game scene's objects while scene 0 is
    /// open, so callers test game for null before using them.
    /// </summary>
    public static PlayerControl player;
    public static YaoGanControl joystick;
    public static LittleManBorn born;
    public static Renderer[] buildings;

    /// <summary>
    /// Index 0 makes only the loader object. Any other index builds the full game scene.
    /// </summary>
    public static void Build(int index)
    {
        game = null;
        if (index == 0)
        {
            Make("loader", null, default, typeof(LoadController));
            return;
        }

        // GameControl and PayAD share one object.
        game = Make("game", null, default, typeof(GameControl), typeof(PayAD)).GetComponent<GameControl>();
        // Each Points call makes one tagged marker per pair, at y 0. The walk points are handed to
        // the wandering figure, and the spawn points to the LittleManBorn.
        Transform[] walkPoints = Points("walk", (20, 0), (-20, 0), (0, 20), (0, -20));
        Transform[] bornPoints = Points("spawn", (40, 40), (-40, 40), (40, -40), (-40, -40), (0, 45), (0, -45), (45, 0), (-45, 0));
        // The rivals use these eight points twice: rival i starts at point i, and every rival gets
        // the whole array as its bornPos.
        Transform[] rivalPoints = Points("bornpos", (60, 0), (-60, 0), (0, 60), (0, -60), (42, 42), (-42, 42), (42, -42), (-42, -42));
        // Three start points: the origin and two points six units back on either side.
        game.playPos = Points("start", (0, 0), (6, -6), (-6, -6));

        // The wandering figure, a prefab saved inactive; its "+1" and effect are prefabs too.
        GameObject littleMan = Make("littleMan", null, default, typeof(LittleMan), typeof(MeshRenderer), typeof(NavMeshAgent), typeof(Animator));
        littleMan.tag = "littleMan";
        Sphere(littleMan, 1, true);
        LittleMan man = littleMan.GetComponent<LittleMan>();
        man.littleMan = littleMan.transform;
        man.meshRenderer = littleMan.GetComponent<MeshRenderer>();
        // The figure's renderer gets a fresh material of its own.
        man.meshRenderer.material = new Material(Shader.Find("Standard"));
        man.littlMan_BodyMesh = Make("body", littleMan.transform, default, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        // Reading material makes the first renderer copy its material on that read. The body
        // renderer is then given that same copied object.
        man.littlMan_BodyMesh.material = man.meshRenderer.material;
        man.littleMan_WalkPoss = walkPoints;
        man.littleMan_meshAgent = littleMan.GetComponent<NavMeshAgent>();
        man.animator_littlMan = littleMan.GetComponent<Animator>();
        man.blueEffect = Popup("effect", "");
        man.addOne = Popup("addOne", "+1");
        // The prefab is made inactive and taken out of the scene, with its body child. From then
        // on only its Instantiate copies are updated.
        littleMan.SetActive(false);
        Host.Remove(littleMan);
        game.littleMan = littleMan;

        // The screen.
        Transform canvas = Make("canvas", null, default, typeof(RectTransform)).transform;
        game.gameStarPanel = Make("start panel", canvas, default, typeof(RectTransform));
        game.playNameInput = Make("name input", game.gameStarPanel.transform, default, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
        // The game panel starts inactive. The start panel and the loading panel stay active.
        Transform gaming = Inactive(Make("game panel", canvas, default, typeof(RectTransform))).transform;
        game.gamingPanel = gaming.gameObject;
        game.rankImage = new Image[4];
        game.rankTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            game.rankImage[i] = Make("row" + (i + 1), gaming, default, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            game.rankTexts[i] = Label("rank" + (i + 1), game.rankImage[i].transform);
        }
        // The fourth rank row starts hidden inside the otherwise active game panel.
        game.rank4 = Inactive(game.rankImage[3].gameObject);
        game.timeDownText = Label("time", gaming, "02:00");
        game.timeDownFather = Make("markers", gaming, default, typeof(RectTransform));
        // Four countdown markers, reading 01:00 down to 00:05, each hidden under one parent.
        game.timeDowns = new[] { "01:00", "00:30", "00:10", "00:05" }.Select(t => Inactive(Label("marker", game.timeDownFather.transform, t).gameObject)).ToArray();
        game.posPiont_Image = new Transform[3];
        game.posPiont_Text = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            game.posPiont_Image[i] = Inactive(Make("pointer" + (i + 1), gaming, default, typeof(RectTransform), typeof(Image))).transform;
            game.posPiont_Text[i] = Label("pointer" + (i + 1) + " score", game.posPiont_Image[i]);
        }
        // The cast works only because RectTransform is among the parts given to Make, which makes
        // it the object's transform. The kill name object below needs the same.
        game.enemyKillBG = (RectTransform)Make("kill bg", gaming, default, typeof(RectTransform), typeof(Animator)).transform;
        game.killAnimator = game.enemyKillBG.GetComponent<Animator>();
        game.enemyKillText_Num = Label("kills", game.enemyKillBG);
        game.enemyKillText = (RectTransform)Make("kill name", gaming, default, typeof(RectTransform)).transform;
        game.enemyKillText_Name = Label("killed", game.enemyKillText);
        game.gameOverUI = Inactive(Make("result", canvas, default, typeof(RectTransform)));
        game.rankBgs = new Image[8];
        game.gameOverRankTexts = new Text[8];
        for (int i = 0; i < 8; i++)
        {
            game.rankBgs[i] = Make("result row" + (i + 1), game.gameOverUI.transform, default, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
            // Result row backgrounds start fully transparent, with alpha 0.
            game.rankBgs[i].color = new Color(1, 1, 1, 0);
            game.gameOverRankTexts[i] = Label("result" + (i + 1), game.rankBgs[i].transform);
        }
        game.gameOverUI2 = Inactive(Make("death", canvas, default, typeof(RectTransform)));
        game.deadPlayRankText = Label("rank", game.gameOverUI2.transform);
        game.gameOverEnemyName = Label("killed by", game.gameOverUI2.transform);
        game.loadPanel = Make("loading", canvas, default, typeof(RectTransform));
        game.tipsText = Label("tips", game.loadPanel.transform);
        joystick = Make("joystick", canvas, default, typeof(RectTransform), typeof(YaoGanControl)).GetComponent<YaoGanControl>();
        // The stick base sits at (160, 240) under the joystick object. The touch area and the knob
        // are nested inside it at their parent's origin.
        joystick.yaoGanFather = Rect("stick base", joystick.transform, new Vector3(160, 240, 0));
        joystick.yaoGanTouch = Rect("stick touch", joystick.yaoGanFather, default);
        joystick.yaoGanSon = Rect("stick knob", joystick.yaoGanTouch, default);

        // The player, its camera and the wandering crowd.
        GameObject playerObject = Make("player", null, default, typeof(PlayerControl), typeof(Scores), typeof(MeshRenderer));
        // The player's layer is 12, and the rivals take 13 to 20. The material name is the layer
        // number, so the player's material is loaded as "12" and rival 1's as "13".
        playerObject.tag = "Player";
        playerObject.layer = 12;
        Sphere(playerObject, 1, false);
        game.playMaterial = Resources.Load<Material>("12");
        // Resources.Load returns one material per name, so GameControl and the renderer hold the
        // same material object.
        playerObject.GetComponent<MeshRenderer>().material = game.playMaterial;
        game.play = playerObject.transform;
        game.animator_play = Make("playMan", game.play, default, typeof(Animator)).GetComponent<Animator>();
        game.playKeep = Make("playKeep", null, default);
        player = playerObject.GetComponent<PlayerControl>();
        player.YaoGanControl = joystick;
        player.player = game.play;
        player.gameControl = game;
        player.scoress = playerObject.GetComponent<Scores>();
        // OverHead fills the player's name, score and name background fields through its out
        // arguments.
        player.overHeadInfor = OverHead(game.play, out player.overHeadName, out player.overHeadScore, out player.nameBg);
        player.playMaterial = game.playMaterial;
        player.names = new Transform[0];
        // The name shown over the player's head is the same Text that GameControl writes as the
        // player's name.
        game.playNameText = player.overHeadName;

        // Placed 8 up and 9 behind the origin. Pitched 41 degrees down about x, it looks close to
        // the origin, since atan(8/9) is about 41.6 degrees.
        GameObject camera = Make("camera", null, new Vector3(0, 8, -9), typeof(CameraFollow), typeof(CameraWatch));
        camera.transform.rotation = Quaternion.Euler(41, 0, 0);
        player.cameraFollow = camera.GetComponent<CameraFollow>();
        player.cameraFollow.camera_this = camera.transform;
        player.cameraFollow.player = game.play;
        camera.GetComponent<CameraWatch>().Target = game.play;
        camera.GetComponent<CameraWatch>().alphyShader = Shader.Find("Transparent");

        born = Make("born", null, default, typeof(LittleManBorn)).GetComponent<LittleManBorn>();
        born.bornPoss = bornPoints;
        born.littleMan = littleMan;
        born.walkLittleMans = new List<GameObject>();
        born.play = game.play;
        born.gameControl = game;
        for (int i = 0; i < 16; i++)
        {
            // The crowd that the scene starts with, around the start points.
            float angle = i * MathF.PI / 8, distance = 8 + i % 4 * 5;
            // Angles step by π/8, so the sixteen walkers ring the centre once. Distances cycle 8,
            // 13, 18, 23 by i % 4. For example, i = 5 gives 112.5 degrees and 13 units, which
            // places the walker near (12.0, 0, -5.0).
            GameObject walker = UnityEngine.Object.Instantiate(littleMan, new Vector3(MathF.Sin(angle) * distance, 0, MathF.Cos(angle) * distance), Quaternion.identity);
            // The copy comes from the inactive prefab, so it has to be switched on here.
            walker.SetActive(true);
            born.walkLittleMans.Add(walker);
        }

        // The eight rivals, waiting for the round.
        game.enemys = new GameObject[8];
        game.enemyMaterial = new Material[8];
        game.killMusic = new AudioClip[8];
        for (int i = 0; i < 8; i++)
        {
            // Rival i starts at rivalPoints[i] and is named rival1 to rival8.
            GameObject rival = Make("rival" + (i + 1), null, rivalPoints[i].position, typeof(EnemyAI), typeof(Scores), typeof(NavMeshAgent), typeof(MeshRenderer));
            rival.tag = "enemy";
            rival.layer = 13 + i;
            game.enemyMaterial[i] = Resources.Load<Material>(rival.layer + "");
            rival.GetComponent<MeshRenderer>().material = game.enemyMaterial[i];
            // Each rival has its own kill sound, named kill1 to kill8. Every rival shares the name
            // beKill for its own death sound.
            game.killMusic[i] = new AudioClip { name = "kill" + (i + 1) };
            Sphere(rival, 1, false);
            EnemyAI ai = rival.GetComponent<EnemyAI>();
            // A rival carries two spheres. One is a solid body of radius 1. The other is a trigger
            // of radius 7.5, kept as the AI's sphereCollider.
            ai.sphereCollider = Sphere(rival, 7.5f, true);
            ai.enemyAgent = rival.GetComponent<NavMeshAgent>();
            ai.enemyAgent.speed = 7;
            ai.littleManBorn = born;
            ai.bornPos = rivalPoints;
            ai.gameControl = game;
            ai.scoress = rival.GetComponent<Scores>();
            ai.beKillMusic = new AudioClip { name = "beKill" };
            ai.overHeadInfor = OverHead(rival.transform, out ai.overHeadName, out ai.overHeadScore, out ai.nameBg);
            ai.littleMan = littleMan;
            ai.play = game.play;
            ai.playScores = player.scoress;
            // The rivals stay inactive until GameControl turns them on.
            game.enemys[i] = Inactive(rival);
        }

        // Two crates, placed by the countdown; their "+N" label is a prefab.
        GameObject addMan = Popup("addMan", "");
        // Two crates, at (0, 0, 30) and (-30, 0, 0), both made inactive.
        game.boxs = new[] { new Vector3(0, 0, 30), new Vector3(-30, 0, 0) }.Select(at =>
        {
            GameObject box = Make("crate", null, at, typeof(Boxs));
            Sphere(box, 1.5f, false);
            box.GetComponent<Boxs>().littleMan = littleMan;
            box.GetComponent<Boxs>().addMan = addMan;
            return Inactive(box);
        }).ToArray();

        // Four building markers each get a solid sphere of radius 3 and a renderer with its own
        // new material. The host keeps these renderers in buildings.
        buildings = Points("build", (15, 25), (-15, 25), (25, -15), (-25, -15)).Select(at =>
        {
            Sphere(at.gameObject, 3, false);
            Renderer renderer = at.gameObject.AddComponent<MeshRenderer>();
            renderer.material = new Material(Shader.Find("Standard"));
            return renderer;
        }).ToArray();
        game.crown = Make("crown", null, default).transform;
    }

    /// <summary>
    /// The parent is set before localPosition, so at is measured from the parent. With no parent it
    /// is a world position.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 at, params Type[] parts)
    {
        var made = new GameObject(name, parts);
        made.transform.parent = parent;
        made.transform.localPosition = at;
        return made;
    }

    /// <summary>
    /// It returns the same object, so a call can deactivate an object inline as it is assigned.
    /// </summary>
    static GameObject Inactive(GameObject made)
    {
        made.SetActive(false);
        return made;
    }

    /// <summary>
    /// The name and the tag of each point are the same string.
    /// </summary>
    static Transform[] Points(string tag, params (float x, float z)[] at) => at.Select(p =>
    {
        GameObject point = Make(tag, null, new Vector3(p.x, 0, p.z));
        point.tag = tag;
        return point.transform;
    }).ToArray();

    /// <summary>
    /// Each call adds another collider, so one object can hold several.
    /// </summary>
    static SphereCollider Sphere(GameObject on, float radius, bool trigger)
    {
        SphereCollider sphere = on.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
        return sphere;
    }

    /// <summary>
    /// Labels start empty unless text is given. The host's screen print skips any Text whose text
    /// is empty.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent, default, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static RectTransform Rect(string name, Transform parent, Vector3 at) => (RectTransform)Make(name, parent, at, typeof(RectTransform), typeof(Image)).transform;

    /// <summary>A prefab whose "bg/score" child holds a Text.</summary>
    static GameObject Popup(string name, string text)
    {
        // Taking the popup out of the scene also takes its children, so the "bg/score" label lives
        // only in the copies made from it.
        GameObject popup = Make(name, null, default);
        Label("score", Make("bg", popup.transform, default).transform, text);
        Host.Remove(popup);
        return popup;
    }

    /// <summary>The name, score and name background that float over a leader.</summary>
    static Transform OverHead(Transform leader, out Text name, out Text score, out Image nameBg)
    {
        // The info object sits 3 units above the leader as its child, so it moves with the leader.
        // Its parts are named after the leader, for example "rival3 name".
        Transform info = Make(leader.name + " info", leader, new Vector3(0, 3, 0)).transform;
        name = Label(leader.name + " name", info);
        score = Label(leader.name + " score", info);
        nameBg = Make(leader.name + " name bg", info, default, typeof(Image)).GetComponent<Image>();
        return info;
    }
}
