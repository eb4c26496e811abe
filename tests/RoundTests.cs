/*
 * Runs the game scene from its first frames to the round's end, reading every code sent to the
 * platform from Platform.codes, in order. Messages the platform would send into the game,
 * ResetHumanResult and getMessage, go straight to the GameControl object with SendMessage.
 * Time.timeScale shows whether play is frozen: 0 after a knock-out or the final whistle, 1 again
 * after a revive or restart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The round: set-up, colour, start, leaderboard, countdown, knock-out, revive and the platform's calls.</summary>
public class RoundTests
{
    [Fact]
    public void GameSceneOpensWithNamedRivalsLoadingTipsAndTheSavedColour()
    {
        World.Open(1);
        // Set after the scene opens but before any frame, so the saved colour is read once frames
        // run.
        PlayerPrefs.SetInt("playColornum", 3);
        World.Run(0.3f);

        Assert.Equal((720, 1560), (Screen.width, Screen.height));
        string[] names = World.Game.enemys.Select(e => e.GetComponent<EnemyAI>().overHeadName.text).ToArray();
        Assert.Equal(8, names.Distinct().Count(n => n.Length > 0));
        Assert.StartsWith("Tips:", World.Game.tipsText.text);
        Assert.True(World.Game.loadPanel.activeSelf);
        Assert.Contains(World.Game.playPos, p => p.position == World.Game.play.position);
        // Colour index 3 gives "#ff0000" for the player's name.
        Assert.Equal(World.Html("#ff0000"), World.Player.overHeadName.color);

        World.Run(2);
        Assert.False(World.Game.loadPanel.activeSelf);
        // After the loading panel closes, code 5 is the only one sent.
        Assert.Equal(new[] { 5 }, Platform.codes);
    }

    [Fact]
    public void ColourStepsAndWrapsAtBothEndsAndThePlayerTakesIt()
    {
        World.Open(1);
        World.Run(0.3f);

        // Stepping down from the starting colour gives 10, and stepping up from 10 gives 0, so the
        // index wraps over 0 to 10.
        World.Game.PlayColorControl(-1);
        World.Player.PlayColorRead();
        World.Run(0.3f);
        Assert.Equal(10, PlayerPrefs.GetInt("playColornum"));
        Color last = World.Html("#9e5eff");
        Assert.Equal(last, World.Player.GetComponent<MeshRenderer>().material.GetColor("_BackColor"));
        // Mesh, name, name background and score display all take the same colour.
        Assert.Equal(new[] { last, last, last }, new[] { World.Player.overHeadName.color, World.Player.nameBg.color, World.Player.scoress.thisColor });

        World.Game.PlayColorControl(+1);
        World.Player.PlayColorRead();
        World.Run(0.3f);
        Assert.Equal(0, PlayerPrefs.GetInt("playColornum"));
        Assert.Equal(World.Html("#0000ff"), World.Player.overHeadName.color);
    }

    [Theory]
    [InlineData("", "我")]
    [InlineData("Ann", "Ann")]
    public void StartingTheRoundShowsRivalsInTheOtherColoursAndSavesTheName(string typed, string saved)
    {
        World.Open(1);
        World.Run(0.3f);
        World.Game.playNameInput.text = typed;
        World.Game.GameStar();
        World.Run(0.5f);

        Assert.All(World.Game.enemys, e => Assert.True(e.activeSelf));
        Color[] colours = World.Game.enemys.Select(e => e.GetComponent<EnemyAI>().thisColor).ToArray();
        // Eight rivals, eight different colours, none of them "#0000ff", the player's colour 0.
        Assert.Equal(8, colours.Distinct().Count());
        Assert.DoesNotContain(World.Html("#0000ff"), colours);
        Assert.Equal(saved, PlayerPrefs.GetString("playName"));
        Assert.Equal(saved, World.Player.overHeadName.text);
        Assert.False(World.Game.gameStarPanel.activeSelf);
        Assert.True(World.Game.gamingPanel.activeSelf);
        // Starting sends codes 1 and then 3.
        Assert.Equal(new[] { 1, 3 }, Platform.codes);
        // The player is moved more than 3 away from playKeep at the start.
        Assert.True(Vector3.Distance(World.Game.play.position, World.Game.playKeep.transform.position) > 3);
    }

    [Fact]
    public void LeaderboardShowsTheTopThreeAndAPlayerBelowInTheFourthRowWithTheCrownOnTheLeader()
    {
        World.Begin();
        // Rivals score 1 to 8, so rival 7 leads with 8 and the player, at 0, is outside the top
        // three.
        for (int i = 0; i < 8; i++) World.Rival(i).ScoresControl(i + 1);
        World.Run(1.6f);

        EnemyAI top = World.Rival(7);
        Assert.Equal("x8 " + top.overHeadName.text, World.Game.rankTexts[0].text);
        Assert.Equal(top.thisColor, World.Game.rankTexts[0].color);
        Assert.Equal(top.thisColor, World.Game.rankImage[0].color);
        Assert.True(World.Game.rank4.activeSelf);
        // The fourth row appears only while the player is below the top three, and shows the
        // player's own score.
        Assert.Equal("x0 我", World.Game.rankTexts[3].text);
        // Crown scale 1.4 for a leader with 8 and 2 for one with 20; both fit 1 + 0.05 × score.
        Assert.Equal(1.4f, World.Game.crown.localScale.x, 3);
        Assert.True(Vector3.Distance(World.Game.crown.position, top.transform.position + new Vector3(0, 1.5f, 0)) < 1);

        // At 20 the player leads, the fourth row hides and the crown moves 1.5 above the player.
        World.Player.ScoresControl(20);
        World.Run(1.6f);
        Assert.False(World.Game.rank4.activeSelf);
        Assert.Equal("x20 我", World.Game.rankTexts[0].text);
        Assert.Equal(2, World.Game.crown.localScale.x, 3);
        Assert.True(Vector3.Distance(World.Game.crown.position, World.Game.play.position + new Vector3(0, 1.5f, 0)) < 1);
    }

    [Fact]
    public void CountdownFiresEachStageInOrderPlacesCratesAndEndsTheRound()
    {
        World.Begin();
        World.Game.play.position = new Vector3(500, 0, 500);
        World.Player.ScoresControl(5);
        World.Rival(2).ScoresControl(9);
        World.Run(1);
        // One second into the round the clock reads 01:58.
        Assert.Equal("01:58", World.Game.timeDownText.text);

        (float left, int markers, int crate)[] stages = { (30.5f, 0, 0), (60.5f, 1, 21), (30.5f, 2, 22), (10.5f, 3, 0), (5.5f, 4, 0) };
        foreach ((float left, int markers, int crate) in stages)
        {
            World.Set(World.Game, "timeDown", left);
            World.Run(1);
            // 00:30 shown before 01:00 fires nothing: the stages go in order.
            Assert.Equal(markers, World.Game.timeDowns.Count(t => t.activeSelf));
            Assert.Equal(markers > 0, World.Game.boxs.Any(b => b.activeSelf));
            if (crate > 0) Assert.Contains(World.Game.boxs, b => b.activeSelf && b.layer == crate);
        }

        // The last half second ends the round: 00:00, the timer hidden and play frozen.
        World.Set(World.Game, "timeDown", 0.5f);
        World.Run(1);
        Assert.Equal("00:00", World.Game.timeDownText.text);
        Assert.False(World.Game.timeDownFather.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(World.Game.gameOverUI.activeSelf && !World.Game.gamingPanel.activeSelf);
        // Rival 2 with 9 outranks the player's 5 and heads the final list.
        Assert.EndsWith(" " + World.Rival(2).overHeadName.text, World.Game.gameOverRankTexts[0].text);
        // Exactly one row background is half-lit at alpha 0.6, and it is the player's row.
        Image highlighted = Assert.Single(World.Game.rankBgs, b => b.color.a == 0.6f);
        Assert.EndsWith(" 我", World.Game.gameOverRankTexts[System.Array.IndexOf(World.Game.rankBgs, highlighted)].text);
    }

    [Fact]
    public void PlayerWithNoFollowersTouchedByAStrongerRivalIsKnockedOutAndRankedByBestScore()
    {
        World.Begin();
        // Up to 3 and back to 0: the score is 0 but the best is 3, which ranks the player second
        // behind the rival's 5.
        World.Player.ScoresControl(3);
        World.Player.ScoresControl(-3);
        EnemyAI rival = World.Rival(0);
        rival.ScoresControl(5);
        rival.transform.position = World.Game.play.position + new Vector3(1.5f, 0, 0);
        World.Run(0.1f);

        Assert.False(World.Game.play.gameObject.activeSelf);
        Assert.True(World.Game.gameOverUI2.activeSelf);
        Assert.False(World.Game.gamingPanel.activeSelf);
        // The knock-out text embeds the rival's name in rich-text colour tags.
        Assert.Contains("你被</color><color=#FF0000FF>" + rival.overHeadName.text + "</color>", World.Game.gameOverEnemyName.text);
        Assert.Equal("#2", World.Game.deadPlayRankText.text);
        Assert.Equal(0, Time.timeScale);
        // A knock-out sends code 4 last.
        Assert.Equal(4, Platform.codes.Last());
    }

    [Fact]
    public void FollowersAndTheGraceAfterARevivePassTheKnockOutBy()
    {
        World.Begin();
        World.Player.ScoresControl(1);
        World.Rival(0).ScoresControl(5);
        // A rival's follower lands on the player; with a score of 1 the player survives the touch.
        LittleMan foreign = World.Figure(World.Game.play.position);
        foreign.EnemyIns(World.Rival(0).transform, 0);
        World.Run(0.1f);
        Assert.True(World.Game.play.gameObject.activeSelf);

        // At 0 the same follower's touch knocks the player out, so a rival's follower is enough.
        World.Player.ScoresControl(-1);
        foreign.transform.position = World.Game.play.position;
        World.Run(0.1f);
        Assert.False(World.Game.play.gameObject.activeSelf);

        // Revive: the game asks the platform, which answers as its message would.
        World.Game.ResetHuman();
        // Asking for a revive sends code 20.
        Assert.Equal(20, Platform.codes.Last());
        World.Game.gameObject.SendMessage("ResetHumanResult", "");
        Vector3 from = World.Game.play.position;
        // The follower waits at the old spot, yet after a second the player is alive, moved more
        // than 7, and play runs at scale 1.
        foreign.transform.position = from;
        World.Run(1);
        Assert.True(World.Game.play.gameObject.activeSelf);
        Assert.True(World.Game.gamingPanel.activeSelf && !World.Game.gameOverUI2.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Vector3.Distance(from, World.Game.play.position) > 7);
        // About three seconds after the revive the grace flag isRestd is off again.
        World.Run(2.1f);
        Assert.False(World.Player.isRestd);
    }

    [Fact]
    public void DeclineRestartAndQuit()
    {
        World.Begin();
        World.Game.loseAD();
        // Declining sends code -1.
        Assert.Equal(-1, Platform.codes.Last());

        // Thirty restarts, each from a frozen game: every one gives a new GameControl and scale 1.
        for (int i = 0; i < 30; i++)
        {
            GameControl before = World.Game;
            Time.timeScale = 0;
            before.GameReStar();
            World.Run(1 / 30f);
            Assert.NotSame(before, World.Game);
            Assert.Equal(1, Time.timeScale);
        }
        // Code 7 comes on 6 restarts in 10.
        Assert.InRange(Platform.codes.Count(c => c == 7), 1, 29);

        World.Game.GameQuit();
        // Quitting sets Application.hasQuit.
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void PlatformGiftAddsFiveFollowersAndFivePoints()
    {
        World.Begin();
        // The platform's gift message: after a second five followers on layer 12 stand within 20
        // of the player and the score is 5.
        World.Game.gameObject.SendMessage("getMessage", "");
        World.Run(1);

        LittleMan[] gift = Host.objects.Select(o => o.GetComponent<LittleMan>()).Where(m => m != null && m.target == World.Game.play).ToArray();
        Assert.Equal(5, gift.Length);
        Assert.All(gift, m => Assert.Equal(12, m.gameObject.layer));
        Assert.All(gift, m => Assert.True(Vector3.Distance(m.transform.position, World.Game.play.position) < 20));
        Assert.Equal(5, World.Player.scores);
    }

    [Fact]
    public void BackKeyCallsThePlatform()
    {
        World.Open(1);
        Input.pressed = KeyCode.Escape;
        World.Run(1 / 30f);
        // Two frames with Escape set still give a single code 0.
        World.Run(1 / 30f);
        Assert.Equal(new[] { 0 }, Platform.codes);
    }

    [Fact]
    public void ReturningFromTheBackgroundCallsThePlatformButTheFirstFocusDoesNot()
    {
        World.Open(1);
        // The first return to focus sends nothing; a return after a real pause sends code 2, and a
        // second return after that sends nothing more.
        World.Game.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Empty(Platform.codes);
        World.Game.gameObject.SendMessage("OnApplicationPause", true);
        World.Game.gameObject.SendMessage("OnApplicationPause", false);
        World.Game.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(new[] { 2 }, Platform.codes);
    }
}
