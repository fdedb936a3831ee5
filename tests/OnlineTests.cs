/*
 * Runs the online features and the championship through Host, each test against its own in-memory
 * ScoreServer. xUnit builds a new instance for every test, so the constructor points the game's
 * requests at that server and switches to a German culture, and Dispose stops the server and
 * restores both. Tests run one at a time because Host turns parallel runs off. The tests check
 * scene names, UI labels, manager fields and the server's XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port. The constructor already listens and serves on a
    /// background thread, and Port reports the port it was given.
    /// </summary>
    ScoreServer server = new ScoreServer(0);
    CultureInfo culture = CultureInfo.CurrentCulture;
    static scene_manager_script Manager => Singleton<scene_manager_script>.Instance;

    // The device writes numbers with a decimal comma; the server's scores have a dot.
    public OnlineTests()
    {
        // Every request the game makes ends up at this test's server, whatever host it names, such
        // as scores.example below.
        Environment.SetEnvironmentVariable("WWW_PROXY", "http://127.0.0.1:" + server.Port);
        // Under de-DE, a score written with the current culture would hold a comma. The server's
        // invariant float parse rejects that with 400, so the score test passes only when the game
        // writes scores independently of the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
    }

    public void Dispose()
    {
        // Stopping the listener makes AcceptTcpClient throw, which ends the server thread and
        // frees the port for the next test.
        server.Stop();
        Environment.SetEnvironmentVariable("WWW_PROXY", null);
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void ChampionshipAddsPointsOverThreeTracksThenEnds()
    {
        Host.Race(3);
        // reward[k] is the points for finishing place k+1, from 10 for first down to 1 for sixth.
        // before keeps the totals from ahead of the latest track, so that the restart can be
        // checked.
        int[] reward = { 10, 8, 6, 4, 2, 1 }, points = new int[6], before = null;
        for (int track = 1; track <= 3; track++)
        {
            Assert.Contains("scene_" + track, Host.Scene());
            Host.ToResults();
            List<truckClass> trucks = Manager.truckTab;
            List<truckClass> byTime = trucks.OrderBy(t => t.totalTime).ToList();
            before = (int[])points.Clone();
            // A truck's index in byTime is its place minus one, so the truck with the second
            // smallest totalTime gets reward[1] = 8.
            for (int i = 0; i < 6; i++) points[i] += reward[byTime.IndexOf(trucks[i])];
            Host.Run("click GUI_fin next true", "wait 1");
            Assert.Equal(points, Manager.playersPts);
            Assert.Contains("scenes: GUI_fin 1", Host.Scene());
            // After tracks 1 and 2, next2 loads the following track and Space starts it. After
            // track 3 the standings stay on screen for the checks below.
            if (track < 3) Host.Run("click GUI_fin next2 true", "wait 1", "press Space");
        }
        List<int> standings = new List<int>();
        for (int row = 1; row <= 6; row++) standings.Add(int.Parse(Host.Get("row" + row + "_best", "UILabel.text")));
        Assert.Equal(points.OrderByDescending(p => p), standings);
        // The digit after "label selected" is the player's row. For "label selected4",
        // standings[3] must equal points[5], the total of truck index 5, which is the player.
        Assert.Equal(points[5], standings[int.Parse(Host.Run("show").Split("label selected")[1].Substring(0, 1)) - 1]);

        // Restarting from the final results replays track 3 and must take back its points, leaving
        // the totals from before it.
        Host.Run("click GUI_fin restart true", "wait 1", "press Space");
        Assert.Equal(before, Manager.playersPts);
        Assert.Contains("scene_3", Host.Scene());
        Host.ToResults();
        Host.Run("click GUI_fin next true", "click GUI_fin next2 true", "wait 1");
        Assert.Contains("scenes: SN_GUI_mainMenu", Host.Scene());
        Host.NoErrors();
    }

    [Fact]
    public void ScoreIsSentOnlyForAValidEmailOverTheNetwork()
    {
        // The server stays down until the failures have been seen. It then restarts on the same
        // port, because the proxy variable still names that port.
        int port = server.Port;
        server.Stop();
        Host.Race(2);
        PlayerPrefs.SetString("email", "ann@example.com");
        Host.ToResults();
        Assert.True(GameObject.Find("mail"));
        Assert.Equal("ann@example.com", Host.Get("email_field", "UIInput.text"));
        foreach (string bad in new[] { "ab", "a@", "abc" })
        {
            Host.Run("set email_field UIInput.text " + bad, "click GUI_fin validMail");
            Assert.Equal("invalid email.", Host.Get("log", "UILabel.text"));
        }
        Host.Run("wait 3.1");
        Assert.False(GameObject.Find("log"));
        Host.Run("set email_field UIInput.text a@b", "device network off", "click GUI_fin validMail");
        Assert.Equal("check your device connection.", Host.Get("log", "UILabel.text"));
        Host.Run("device network on", "click GUI_fin validMail", "wait 0.1");
        Assert.Equal("submit fail.", Host.Get("log", "UILabel.text"));
        Assert.True(GameObject.Find("mail"));

        server = new ScoreServer(port);
        Host.Run("click GUI_fin validMail", "wait 0.1");
        Assert.Equal("score successfully sent.", Host.Get("log", "UILabel.text"));
        Assert.False(GameObject.Find("mail"));
        // The server stores the score text as it was submitted, so this match shows that the game
        // sent Manager.score with a dot despite the German culture.
        Assert.Contains("<rank name=\"Ann\" score=\"" + Manager.score.ToString(CultureInfo.InvariantCulture) + "\"/>", new WWW("http://scores.example/?action=getranks").text);
        Host.NoErrors();
    }

    [Fact]
    public void RankingsListTheBestScoresOfEachTrack()
    {
        // These scores are seeded straight through the server. Ann's later 90 does not replace her
        // 75.5, because only a lower score replaces a pseudo's best; %40 decodes to @.
        foreach (string score in new[] { "1&score=83.456&pseudo=Bob", "1&score=75.5&pseudo=Ann", "1&score=90&pseudo=Ann", "2&score=100.25&pseudo=Cid" })
            Assert.Null(new WWW("http://scores.example/?action=savescore&email=a%40b.c&scoreid=" + score).error);
        Host.Start();
        Host.Run("wait 3", "device network off", "open RankingPanel", "click RankingPanel onRankingListRightButtonPressed");
        Assert.Equal("Ranking - Track II", Host.Get("ranking_header", "UILabel.text"));
        Assert.False(GameObject.Find("row1"));
        Host.Run("close RankingPanel", "device network on", "open RankingPanel", "wait 0.1");
        Assert.Equal("Ranking - Track I", Host.Get("ranking_header", "UILabel.text"));
        // Rows come sorted by score and are shown as minutes, seconds and milliseconds, so 75.5
        // gives 1'15''500.
        Assert.Equal("Ann 1'15''500 Bob 1'23''456", Host.Get("row1_name", "UILabel.text") + " " + Host.Get("row1_score", "UILabel.text") + " " + Host.Get("row2_name", "UILabel.text") + " " + Host.Get("row2_score", "UILabel.text"));
        Assert.False(GameObject.Find("row3"));
        Host.Run("click RankingPanel onRankingListRightButtonPressed");
        Assert.Equal("Ranking - Track II", Host.Get("ranking_header", "UILabel.text"));
        Assert.Equal("Cid 1'40''250", Host.Get("row1_name", "UILabel.text") + " " + Host.Get("row1_score", "UILabel.text"));
        Host.Run("click RankingPanel onRankingListRightButtonPressed");
        Assert.False(GameObject.Find("row1"));
        Host.Run("click RankingPanel onRankingListRightButtonPressed");
        Assert.Equal("Ranking - Track I", Host.Get("ranking_header", "UILabel.text"));
        Host.Run("click RankingPanel onRankingListLeftButtonPressed");
        Assert.Equal("Ranking - Track III", Host.Get("ranking_header", "UILabel.text"));

        server.Stop();
        Host.Run("close RankingPanel", "open RankingPanel", "wait 0.1");
        Assert.Equal("Loading fail.", Host.Get("ranking_loading", "UILabel.text"));
        Host.Run("close RankingPanel", "device network off", "open RankingPanel", "wait 0.1");
        Assert.Equal("Loading ...", Host.Get("ranking_loading", "UILabel.text"));
        Host.NoErrors();
    }

    [Fact]
    public void RankingDataIsParsedPerTrackAndUnreadableDataGivesEmptyLists()
    {
        Host.Start();
        Host.Run("wait 3");
        SN_RankingListMenuMessageArgs args = new SN_RankingListMenuMessageArgs { unparsedData = "<ranks><track id=\"2\"><rank name=\"A\" score=\"1.50\"/><rank name=\"B\" score=\"2\"/></track></ranks>" };
        GameObject.Find("scene_manager").SendMessage("SN_XMLRanking", args);
        Assert.Equal(new[] { "A", "B" }, args.rankName2);
        Assert.Equal(new[] { "1.50", "2" }, args.rankScore2);
        Assert.Empty(args.rankName1);
        Assert.Empty(args.rankScore3);
        // Truncated XML must empty every list, even the lists from track 1's complete element and
        // track 2's lists from the previous parse.
        args.unparsedData = "<ranks><track id=\"1\"><rank name=\"A\" score=\"1\"/></track><track";
        GameObject.Find("scene_manager").SendMessage("SN_XMLRanking", args);
        Assert.Empty(args.rankName1);
        Assert.Empty(args.rankName2);
        Assert.Empty(args.rankScore2);
    }

    [Fact]
    public void LogOutForgetsTheNameAndEmail()
    {
        Host.Race(2);
        PlayerPrefs.SetString("Player Name", "Ann");
        PlayerPrefs.SetString("email", "ann@example.com");
        Host.ToResults();
        Host.Run("click GUI_fin decoName", "wait 1");
        Assert.Contains("scenes: SN_GUI_mainMenu", Host.Scene());
        Assert.Equal("", Manager.player_name);
        Assert.False(PlayerPrefs.HasKey("Player Name"));
        Assert.False(PlayerPrefs.HasKey("email"));
        Host.NoErrors();
    }
}
