/*
 * Drives the crowd game frame by frame: each test starts a round or opens a scene through World,
 * places objects or calls the game's methods directly, lets World.Run pass the given seconds, and
 * then asserts on positions, layers, scores and UI. In these checks followers are told apart by
 * layer, 12 for the player's side and 13 for a rival's. OnlyRival switches off all but one rival,
 * so that meetings between rivals cannot move the scores being checked. Every test begins with
 * World.Begin or World.Open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The crowd, the rivals and the camera: steer, follow, recruit, steal, crates, rival AI, knock-outs and pointers.</summary>
public class CrowdTests
{
    /// <summary>
    /// World x axis; the player's forward is compared with it to within 2 degrees.
    /// </summary>
    static readonly Vector3 East = new Vector3(1, 0, 0);

    /// <summary>Takes the other rivals out of the round, so that none meets another.</summary>
    static EnemyAI OnlyRival(int kept)
    {
        // Every rival but index kept is switched off, and SetActive(true) turns the kept one on
        // whatever its earlier state.
        for (int i = 0; i < 8; i++) World.Game.enemys[i].SetActive(i == kept);
        return World.Rival(kept);
    }

    [Fact]
    public void DragTurnsThePlayerThatAlwaysRunsAndReleaseStopsTurningOnly()
    {
        World.Begin();
        // Two drag events, the second 540 pixels right of the first, which is straight east on
        // screen.
        Input.mousePosition = new Vector3(360, 300, 0);
        Scenes.joystick.OnDragIng();
        Input.mousePosition = new Vector3(900, 300, 0);
        Scenes.joystick.OnDragIng();
        // The knob stops at the joystick's edge, however far the finger goes.
        Assert.Equal(100, Vector3.Distance(Scenes.joystick.yaoGanTouch.position, Scenes.joystick.yaoGanFather.position), 3);
        // After 1.5 s the player has turned to face east, within 2 degrees.
        World.Run(1.5f);
        Assert.True(Vector3.Angle(World.Game.play.forward, East) < 2);

        // Releasing keeps the heading; in one more second the player still covers about 8 units
        // (±1), so it runs with no finger on the joystick.
        Scenes.joystick.OnDragEnd();
        Vector3 from = World.Game.play.position;
        World.Run(1);
        Assert.True(Vector3.Angle(World.Game.play.forward, East) < 2);
        Assert.Equal(8, Vector3.Distance(from, World.Game.play.position), 1);
    }

    [Fact]
    public void CameraTrailsThePlayerAtAFixedAngleFartherAsTheScoreGrows()
    {
        World.Begin();
        Transform camera = Scenes.player.cameraFollow.camera_this;
        Quaternion angle = camera.rotation;
        // Unit vector from player to camera; at score 0 the camera sits 12 along it, within 1.
        Vector3 offset = new Vector3(0.15f, 11.01f, -12.4f).normalized;
        World.Run(1);
        Assert.True(Vector3.Distance(camera.position, World.Game.play.position + offset * 12) < 1);

        // Ten points push the camera from 12 to 22 along the same line, while its rotation stays
        // exactly as at the start.
        World.Player.ScoresControl(10);
        World.Run(1);
        Assert.True(Vector3.Distance(camera.position, World.Game.play.position + offset * 22) < 1);
        Assert.Equal(angle, camera.rotation);
    }

    [Fact]
    public void ScoresClampAndSetTheCameraDistanceAndTheRivalsSight()
    {
        World.Begin();
        // Negative changes stop at 0 and the player's score stops at 1000, where camDistance reads
        // 32; with 22 at score 10, the distance cannot keep rising one per point all the way.
        World.Player.ScoresControl(-5);
        Assert.Equal(0, World.Player.scores);
        World.Player.ScoresControl(2000);
        Assert.Equal((1000, 1000, 32f), (World.Player.scores, World.Player.scoress.score, Scenes.player.cameraFollow.camDistance));

        EnemyAI rival = World.Rival(0);
        // A rival caps at 500, half the player's cap, with radius 15 and the overhead text
        // matching; dropping 600 gives 0 and radius 7.5, while maxscore keeps 600, the unclamped
        // peak rather than the capped 500.
        rival.ScoresControl(600);
        Assert.Equal((500, 15f, "500"), (rival.scoress.score, rival.sphereCollider.radius, rival.overHeadScore.text));
        rival.ScoresControl(-600);
        Assert.Equal((0, 7.5f, 600), (rival.scoress.score, rival.sphereCollider.radius, rival.scoress.maxscore));
    }

    [Fact]
    public void BuildingsBetweenCameraAndPlayerTurnTranslucentAndComeBackWhenClear()
    {
        World.Open(1);
        World.Run(1);
        Renderer building = Scenes.buildings[0];
        // The building is put 4 units toward −z, the camera's side of the player, so it blocks the
        // view: layer 11, alpha 0.6 and the Transparent shader.
        building.transform.position = World.Game.play.position + new Vector3(0, 0, -4);
        World.Run(0.1f);
        Assert.Equal((11, 0.6f, "Transparent"), (building.gameObject.layer, building.materials[0].color.a, building.materials[0].shader.name));

        // Moved 50 units east it blocks no more, and layer 0, full alpha and Standard return
        // within 0.1 s.
        building.transform.position += new Vector3(50, 0, 0);
        World.Run(0.1f);
        Assert.Equal((0, 1f, "Standard"), (building.gameObject.layer, building.materials[0].color.a, building.materials[0].shader.name));
    }

    [Fact]
    public void AFigureAppearsEverySecondAtASpawnPointFarFromThePlayerAndWanders()
    {
        World.Begin();
        OnlyRival(0);
        Scenes.born.enabled = true;
        // Far from every spawn point, so the player's distance cannot block births.
        World.Game.play.position = new Vector3(500, 0, 500);
        World.Run(2.5f);

        // The first 16 entries exist when the round begins (see the next test), so the rest are
        // the births of 2.5 s, one at each whole second.
        GameObject[] born = Scenes.born.walkLittleMans.Skip(16).ToArray();
        Assert.Equal(2, born.Length);
        Vector3[] walkPoints = born[0].GetComponent<LittleMan>().littleMan_WalkPoss.Select(p => p.position).ToArray();
        // Each newborn walks toward one of the first newborn's walk points and stands within 10 of
        // some spawn point.
        Assert.All(born, b => Assert.Contains(b.GetComponent<LittleMan>().littleMan_meshAgent.destination, walkPoints));
        Assert.All(born, b => Assert.True(Scenes.born.bornPoss.Min(p => Vector3.Distance(p.position, b.transform.position)) < 10));
    }

    [Fact]
    public void NoFigureAppearsWithin30OfThePlayerNorMoreThan50()
    {
        World.Begin();
        OnlyRival(0);
        Scenes.born.enabled = true;
        Transform[] spawnPoints = Scenes.born.bornPoss;
        // The only spawn point is the player itself, distance 0, inside the 30 limit, so neither
        // tick in 2.5 s adds a figure.
        Scenes.born.bornPoss = new[] { World.Game.play };
        World.Run(2.5f);
        Assert.Equal(16, Scenes.born.walkLittleMans.Count);

        Scenes.born.bornPoss = spawnPoints;
        World.Game.play.position = new Vector3(500, 0, 500);
        // With bornNum set to 49 only one of the two ticks adds a figure, so the list goes from 16
        // to 17, not 18.
        World.Set(Scenes.born, "bornNum", 49);
        World.Run(2.5f);
        Assert.Equal(17, Scenes.born.walkLittleMans.Count);
    }

    [Fact]
    public void FiguresTouchedByThePlayerOrAFollowerJoinInTheLeadersColourAndTrailInAChain()
    {
        World.Begin();
        // Placed 1.5 ahead; one frame of 1/30 s is enough to touch and join.
        LittleMan first = World.Figure(World.Game.play.position + World.Game.play.forward * 1.5f);
        World.Run(1 / 30f);
        Assert.Equal(12, first.gameObject.layer);
        Assert.Same(World.Game.play, first.target);
        Assert.Equal(1, World.Player.scores);
        Assert.Equal(World.Player.thisColor, first.meshRenderer.material.GetColor("_BackColor"));
        Assert.Contains(Host.objects, o => o.name == "addOne(Clone)" && o.activeInHierarchy);

        // After 2 s the follower trails within 4 units and on the far side of the player's facing,
        // at more than 90 degrees.
        World.Run(2);
        Vector3 behind = first.transform.position - World.Game.play.position;
        Assert.True(behind.magnitude < 4 && Vector3.Angle(World.Game.play.forward, behind) > 90);
        // The second figure is put 1.5 beyond the first, away from the player, so the first
        // follower is what touches it.
        LittleMan second = World.Figure(first.transform.position + behind.normalized * 1.5f);
        World.Run(1 / 30f);
        Assert.Same(World.Game.play, second.target);
        // The chain: target stays the leader while target2 is the follower ahead.
        Assert.Same(first.transform, second.target2);
        Assert.Equal(2, World.Player.scores);
    }

    [Fact]
    public void AFollowerTouchedByTheFollowerOfAHigherScoringLeaderChangesSides()
    {
        World.Begin();
        EnemyAI rival = World.Rival(0);
        rival.ScoresControl(1);
        World.Player.ScoresControl(5);
        // mine is 10 behind the player, too far for the player itself to reach theirs, which sits
        // 1 unit east of mine; so the swap comes from follower meeting follower.
        LittleMan mine = World.Figure(World.Game.play.position - World.Game.play.forward * 10);
        mine.EnemyIns(World.Game.play, 0);
        LittleMan theirs = World.Figure(mine.transform.position + East);
        theirs.EnemyIns(rival.transform, 0);
        World.Run(1 / 30f);

        // One frame: theirs turns to layer 12, the player goes from 5 to 6 and the rival from 1 to
        // 0, while mine stays on the player's side.
        Assert.Equal((12, 6, 0), (theirs.gameObject.layer, World.Player.scores, rival.scores));
        Assert.Same(World.Game.play, theirs.target);
        Assert.Equal(12, mine.gameObject.layer);
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(1, false)]
    public void TheLeaderStealsAFollowerOnlyWithAStrictlyHigherScore(int playerScore, bool stolen)
    {
        World.Begin();
        EnemyAI rival = World.Rival(0);
        rival.ScoresControl(1);
        World.Player.ScoresControl(playerScore);
        LittleMan theirs = World.Figure(World.Game.play.position + East * 1.5f);
        theirs.EnemyIns(rival.transform, 0);
        World.Run(1 / 30f);

        Assert.Equal(stolen ? 12 : 13, theirs.gameObject.layer);
        // Stolen: player 5 becomes 6 and the rival 1 becomes 0; kept: the player stays at 1 and
        // the rival at 1.
        Assert.Equal((stolen ? playerScore + 1 : playerScore, stolen ? 0 : 1), (World.Player.scores, rival.scores));
    }

    [Fact]
    public void RivalsRoamGainPointsFarFromThePlayerAndShowTheirFollowersOnlyNearIt()
    {
        World.Begin();
        EnemyAI rival = OnlyRival(0);
        // With the player 500 away, in 3.6 s the rival heads for a bornpos point, covers over 20
        // units and earns one point on its own.
        World.Game.play.position = new Vector3(500, 0, 500);
        Vector3 from = rival.transform.position;
        World.Run(3.6f);
        Assert.Equal("bornpos", rival.target.tag);
        Assert.True(Vector3.Distance(from, rival.transform.position) > 20);
        Assert.Equal(1, rival.scores);

        rival.ScoresControl(2);
        // With the player 20 away, 0.5 s is enough for the rival's 3 points to show as 3 active
        // followers on its layer.
        World.Game.play.position = rival.transform.position + new Vector3(20, 0, 0);
        World.Run(0.5f);
        Assert.Equal(3, rival.insLittleMans.Count(f => f.gameObject.activeSelf && f.gameObject.layer == rival.gameObject.layer));

        // Far again: the followers are switched off but stay in insLittleMans, so the count of 3
        // is kept.
        World.Game.play.position = new Vector3(500, 0, 500);
        World.Run(1);
        Assert.Equal(3, rival.insLittleMans.Count);
        Assert.All(rival.insLittleMans, f => Assert.False(f.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(0, false)]
    public void ARivalChasesAWeakerOpponentAndFleesAnEqualOne(int rivalScore, bool chases)
    {
        World.Begin();
        EnemyAI rival = World.Rival(0);
        // The rival is 5 east of the player, whose score is 0: a score of 3 beats it, 0 only ties.
        rival.ScoresControl(rivalScore);
        rival.transform.position = World.Game.play.position + East * 5;
        World.Run(2 / 30f);

        Vector3 goal = rival.enemyAgent.destination;
        if (chases)
        {
            // Chasing: the agent's destination is within 1 of the player.
            Assert.True(Vector3.Distance(goal, World.Game.play.position) < 1);
        }
        else
        {
            // Fleeing: the destination is one of the rival's bornPos points and lies within 80
            // degrees of straight away from the player.
            Assert.Contains(rival.bornPos, p => p.position == goal);
            Assert.True(Vector3.Angle(rival.transform.position - World.Game.play.position, goal - rival.transform.position) < 80);
        }
    }

    [Fact]
    public void ARivalDropsEveryFollowerThatChangedSidesFromItsList()
    {
        World.Begin();
        EnemyAI rival = World.Rival(0);
        LittleMan[] followers = Enumerable.Range(0, 3).Select(i => World.Figure(rival.transform.position)).ToArray();
        foreach (LittleMan follower in followers)
        {
            follower.EnemyIns(rival.transform, 0);
            rival.insLittleMans.Add(follower.transform);
        }
        // Two followers are moved to layer 12 by hand; a change of −1 then prunes the list to the
        // one still on the rival's side, so pruning runs inside ScoresControl.
        followers[0].gameObject.layer = 12;
        followers[1].gameObject.layer = 12;
        rival.ScoresControl(-1);
        Assert.Equal(new[] { followers[2].transform }, rival.insLittleMans);
    }

    [Fact]
    public void RivalsAtZeroTouchedByThePlayerVanishDropThreeFiguresAndTheRoundEndsWhenAllAreGone()
    {
        World.Begin();
        // The player at 1 against rivals at 0: each rival is put 2.5 east, and two frames suffice
        // for the knock-out, three dropped figures and the banner counting i + 1 with the rival's
        // name.
        World.Player.ScoresControl(1);
        for (int i = 0; i < 8; i++)
        {
            EnemyAI rival = World.Rival(i);
            int figures = Scenes.born.walkLittleMans.Count;
            rival.transform.position = World.Game.play.position + East * 2.5f;
            World.Run(2 / 30f);
            Assert.False(rival.gameObject.activeSelf);
            Assert.Equal(figures + 3, Scenes.born.walkLittleMans.Count);
            Assert.Equal("成功击杀" + (i + 1) + "名对手！", World.Game.enemyKillText_Num.text);
            Assert.Equal(rival.overHeadName.text, World.Game.enemyKillText_Name.text);
        }
        // Once the eighth is gone the banner has moved to x > 0 but the game-over screen waits; it
        // appears within a further 1.1 s.
        Assert.True(World.Game.enemyKillBG.localPosition.x > 0);
        Assert.False(World.Game.gameOverUI.activeSelf);
        World.Run(1.1f);
        Assert.True(World.Game.gameOverUI.activeSelf);
    }

    [Theory]
    [InlineData(21, 30)]
    [InlineData(22, 50)]
    public void ACrateTouchedByThePlayerReleasesFiguresByItsLayer(int layer, int count)
    {
        World.Begin();
        GameObject crate = World.Game.boxs[1];
        crate.layer = layer;
        crate.SetActive(true);
        // The player stands 2 units behind the crate along its own facing, close enough to touch.
        World.Game.play.position = crate.transform.position - World.Game.play.forward * 2;
        World.Run(1 / 30f);
        // The "+count" text is active after the first frame.
        Assert.Contains(Host.objects, o => o.activeInHierarchy && o.GetComponent<Text>()?.text == "+" + count);

        World.Run(3.5f);
        // Within 3.5 s all figures of that crate, counted by littleManBorn, have appeared and the
        // crate is off.
        Assert.Equal(count, Host.objects.Count(o => o.GetComponent<LittleMan>()?.littleManBorn == crate));
        Assert.False(crate.activeSelf);
    }

    [Fact]
    public void TheThreeNearestRivalsGetPointersAtTheScreenEdgeHiddenWhileOnScreen()
    {
        World.Begin();
        Vector3 player = World.Game.play.position;
        // Distances 8, 25 and about 42.4 (30√2), so pointer order by nearness matches rival index
        // here.
        World.Rival(0).transform.position = player + East * 8;
        World.Rival(1).transform.position = player + new Vector3(0, 0, 25);
        World.Rival(2).transform.position = player - new Vector3(30, 0, 30);
        World.Rival(1).ScoresControl(4);
        // targetFindTime set to 2 so that a single frame is enough for the pointers to be placed.
        World.Set(World.Game, "targetFindTime", 2f);
        World.Run(1 / 30f);

        // Rival 0, 8 units away, is on screen, so its pointer is hidden.
        Assert.False(World.Game.posPiont_Image[0].gameObject.activeSelf);
        Transform pointer = World.Game.posPiont_Image[1];
        // Rival 1, 25 straight ahead, gets a pointer on the top edge (y 1500 of 1560) near the
        // middle of the 720-wide screen, with its score 4 and its colour.
        Assert.True(pointer.gameObject.activeSelf && pointer.position.y == 1500 && System.Math.Abs(pointer.position.x - 360) < 20);
        Assert.Equal("4", World.Game.posPiont_Text[1].text);
        Assert.Equal(World.Rival(1).thisColor, pointer.GetComponent<Image>().color);
        pointer = World.Game.posPiont_Image[2];
        // Rival 2, behind and to the left, is pinned at the bottom-left corner, (100, 60).
        Assert.True(pointer.gameObject.activeSelf && pointer.position == new Vector3(100, 60, 0));
    }
}
