/*
 * Races driven through Host check the countdown, opponents, HUD, controls, pause, cameras, race
 * end, ranking, laps and results. Most tests start a race with Host.Race, then either let "drive
 * on" carry it to the results or write manager fields and call manager methods directly.
 * Host.NoErrors at the end requires that the engine logged no errors.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RaceTests
{
    static game_manager_script Manager => Singleton<game_manager_script>.Instance;

    [Fact]
    public void RaceCountsDownThenFiveOpponentsRaceThreeLaps()
    {
        Host.Race(2);
        Assert.Contains("scenes: race, gui_ingame 1, scene_1", Host.Scene());
        List<string> countdown = new List<string>();
        // Sixty samples 0.25 s apart cover 15 s. Each distinct non-empty text is recorded in the
        // order it first appears, so any other text shown would break the expected sequence.
        for (int i = 0; i < 60; i++)
        {
            string shown = Host.Get("countdown", "UILabel.text");
            if (shown != "" && !countdown.Contains(shown)) countdown.Add(shown);
            Host.Run("wait 0.25");
        }
        Assert.Equal(new[] { "3", "2", "1", "GO!" }, countdown);
        Vehicleia[] opponents = Object.FindObjectsOfType<Vehicleia>();
        Assert.Equal(5, opponents.Length);
        // Host.Race picks truck 3, so matList[3] is the player's colour. Each opponent's body must
        // differ from it and from every other opponent.
        List<Material> colours = new List<Material> { Manager.matList[3] };
        foreach (Vehicleia ai in opponents)
        {
            Material colour = ai.transform.Find("body/truck_body").GetComponent<Renderer>().material;
            Assert.DoesNotContain(colour, colours);
            colours.Add(colour);
        }
        Host.ToResults();
        truckClass player = Singleton<scene_manager_script>.Instance.truckTab[5];
        // lap reaches 4 once three laps are done, and the player's finish time becomes the score.
        Assert.Equal(4, player.lap);
        Assert.Equal(Singleton<scene_manager_script>.Instance.score, player.totalTime);
        Assert.InRange(Singleton<scene_manager_script>.Instance.pos, 1, 6);
        Host.NoErrors();
    }

    [Fact]
    public void HudShowsSpeedTimesLapPlaceAndGauge()
    {
        Host.Race(2);
        string shown = Host.Run("drive on", "wait 32", "show");
        int speed = int.Parse(Host.Get("speed", "UILabel.text"));
        Assert.InRange(speed, 1, 200);
        Assert.Matches("label total_time: 00' \\d\\d'' \\d\\d\\d", shown);
        Assert.Matches("label lap_time: 00' \\d\\d'' \\d\\d\\d", shown);
        Assert.Matches("label lap: L>[1-3]", shown);
        Assert.Matches("label place: P>[1-6]", shown);
        Assert.Contains("label place_max: /6", shown);
        Assert.Contains("label lap_max: /3", shown);
        float gauge = float.Parse(Regex.Match(shown, "gauge: (\\S+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        // The gauge follows speed: at vitesse 100 it should read 100/155 - 0.15, about 0.495,
        // within 0.02.
        Assert.Equal(Manager.vitesse / 155f - 0.15f, gauge, 0.02f);
        Host.NoErrors();
    }

    [Fact]
    public void KeyboardPhoneButtonsAndTiltDriveTheTruck()
    {
        Host.Race(2);
        // The wait gets past the countdown. On Android, the held on-screen pedal and a tilt of 0.3
        // must give near-full throttle, steer 1.2 and the wheel animation at 0.95.
        Host.Run("wait 14", "device platform Android", "hold GUI_inputs accelerate", "device tilt 0.3", "wait 1");
        Assert.InRange(Vehicle.throttle, 0.9f, 1f);
        Assert.Equal(1.2f, Vehicle.steer, 0.01f);
        Assert.Equal("0.95", Host.Get("steering_wheel", "Anim.animVolant.normalizedTime"));
        Assert.True(Manager.vitesse > 0);
        Host.Run("release GUI_inputs accelerate", "hold GUI_inputs brake", "wait 1");
        Assert.True(Vehicle.throttle < -0.9f);
        // On desktop the input axes drive the truck instead: full Vertical gives throttle of
        // exactly 1, and Horizontal -1 turns the wheel animation the other way, to 0.05.
        Host.Run("release GUI_inputs brake", "device platform WindowsPlayer", "hold Vertical 1", "hold Horizontal -1", "wait 0.5");
        Assert.Equal(1f, Vehicle.throttle);
        Assert.Equal("0.05", Host.Get("steering_wheel", "Anim.animVolant.normalizedTime"));
        Host.Run("device platform Android", "press Escape", "wait 0.1");
        Assert.True(Manager.pause_bool);
        Host.NoErrors();
    }

    [Fact]
    public void PauseStopsTimeAndSoundsFromKeyAndButtons()
    {
        Host.Race(2);
        Host.Run("wait 14");
        AudioSource music = GameObject.Find("race_music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        // P toggles pause: the time scale drops to 0 and the music stops, then the time scale
        // returns to 1 and the music plays again. The on-screen buttons must do the same.
        Host.Run("press P", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(music.isPlaying);
        Assert.True(GameObject.Find("pause_menu"));
        Host.Run("press P", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
        Host.Run("click GUI_inputs pauseBt", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Host.Run("click GUI_inputs resume", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(music.isPlaying);
        Host.NoErrors();
    }

    [Fact]
    public void ViewSwapsFollowAndCockpitCameras()
    {
        Host.Race(2);
        // V turns the cockpit camera on and the follow camera off; vueBt switches back.
        Host.Run("drive on", "wait 20", "press V", "wait 0.1");
        Assert.Equal("True", Host.Get("Main Camera", "internalCam.enabled"));
        Assert.Equal("False", Host.Get("Main Camera", "SmoothFollow.enabled"));
        Assert.InRange(float.Parse(Host.Get("Main Camera", "Camera.fieldOfView"), System.Globalization.CultureInfo.InvariantCulture), 60f, 70f);
        Host.Run("click GUI_inputs vueBt", "wait 0.1");
        Assert.Equal("False", Host.Get("Main Camera", "internalCam.enabled"));
        Assert.Equal("True", Host.Get("Main Camera", "SmoothFollow.enabled"));
        Host.NoErrors();
    }

    [Fact]
    public void RaceEndShowsRankAndMedalThenResults()
    {
        // plateforme 1 selects the scenes named with the Ipad suffix, both in the race and at the
        // results.
        Host.Race(2, 1, 1);
        Assert.Contains("gui_ingame Ipad", Host.Scene());
        Host.Run("drive on");
        while (Manager.lapNum < 4) Host.Run("wait 0.5");
        string shown = Host.Run("wait 1", "show");
        int place = Singleton<scene_manager_script>.Instance.pos;
        Assert.Contains("label rank_name: Ann", shown);
        Assert.Contains("label rank_place: " + place, shown);
        Assert.Contains(new[] { "", "gold", "silver", "bronze" }[place] + " medal", shown);
        // The results must not be up 7 s after the loop ends, but they must be up by 8.5 s.
        Assert.DoesNotContain("scenes: GUI_fin", Host.Run("wait 6", "show"));
        Assert.Contains("scenes: GUI_fin Ipad", Host.Run("wait 1.5", "show"));
        Host.NoErrors();
    }

    [Fact]
    public void InRaceRestartAndExit()
    {
        Host.Race(2);
        // A restart in mid-race zeroes lapNum, leaves the fade panel off and centres the 1024x768
        // loading screen on the origin.
        Host.Run("drive on", "wait 20", "click GUI_inputs restart", "wait 1");
        Assert.Equal(0, Manager.lapNum);
        Assert.Equal("False", Host.Get("fade_panel", "GUITexture.enabled"));
        Assert.Equal("(-512, -384, 1024, 768)", Host.Get("gui_loading_screen", "GUITexture.pixelInset"));
        Assert.Contains("scenes: race", Host.Scene());
        Host.Run("click GUI_inputs exit", "wait 1");
        Assert.Contains("scenes: SN_GUI_mainMenu", Host.Scene());
        Host.NoErrors();
    }

    [Fact]
    public void ResultsListTrucksByTotalTimeThenHomeAndRestart()
    {
        Host.Race(2, 3);
        string shown = Host.ToResults();
        Assert.Contains("scenes: GUI_fin 1", shown);
        float last = 0;
        for (int row = 1; row <= 6; row++)
        {
            string total = Host.Get("row" + row + "_total", "UILabel.text");
            // Turns "01' 10'' 500" into 60 + 10.500 = 70.5 s, using the minute, second and
            // millisecond fields. "---" counts as 3000, like an unfinished truck, so rows with
            // dashes must come last.
            float seconds = total == "---" ? 3000 : int.Parse(total.Substring(0, 2)) * 60 + float.Parse(total.Substring(4, 2) + "." + total.Substring(9), System.Globalization.CultureInfo.InvariantCulture);
            Assert.True(seconds >= last);
            last = seconds;
        }
        int place = Singleton<scene_manager_script>.Instance.pos;
        Assert.Single(Regex.Matches(shown, "label selected"));
        Assert.Contains("label selected" + place + ": ", shown);
        Assert.Contains("_name: Ann", shown);
        Host.Run("click GUI_fin restart true", "wait 1");
        Assert.Contains("scenes: race", Host.Scene());
        Host.ToResults();
        Host.Run("click GUI_fin home true", "wait 1");
        Assert.Contains("scenes: SN_GUI_mainMenu", Host.Scene());
        Host.NoErrors();
    }

    [Fact]
    public void DriveAloneHasNoOpponentsAndNeverEnds()
    {
        // Mode 1 is a lone drive: there are no opponents, the player is in place 1 of 1, there is
        // no lap limit, and the race is still on after 100 s.
        Host.Race(1);
        string shown = Host.Run("drive on", "wait 100", "show");
        Assert.Empty(Object.FindObjectsOfType<Vehicleia>());
        Assert.Contains("label place: P>1", shown);
        Assert.Contains("label place_max: /1", shown);
        Assert.Contains("label lap_max: /X", shown);
        Assert.True(Manager.lapNum > 4);
        Assert.Contains("scenes: race", shown);
        Host.NoErrors();
    }

    [Fact]
    public void RanksGoByLapThenCurvePointThenSmallerDistance()
    {
        Host.Race(2);
        Host.Run("wait 12");
        // Each row holds a truck's lap, curvePoint and curvePointDist. Truck 4 is alone on lap 3,
        // so it ranks 1. On lap 2, truck 2 at point 5 ranks 2 and truck 5 at point 4 ranks 3.
        // Trucks 1 and 0 share point 3, where the smaller distance, 5, beats 10. Truck 3 on lap 1
        // comes last. pos follows truck 5, the player.
        int[,] progress = { { 2, 3, 10 }, { 2, 3, 5 }, { 2, 5, 50 }, { 1, 8, 1 }, { 3, 1, 20 }, { 2, 4, 1 } };
        for (int i = 0; i < 6; i++)
        {
            truckClass t = Manager.truckArray[i];
            t.lap = progress[i, 0];
            t.curvePoint = progress[i, 1];
            t.curvePointDist = progress[i, 2];
        }
        Manager.computeRanks();
        int[] ranks = new int[6];
        for (int i = 0; i < 6; i++) ranks[i] = Manager.truckArray[i].rank;
        Assert.Equal(new[] { 5, 4, 2, 6, 1, 3 }, ranks);
        Assert.Equal(3, Manager.pos);
    }

    [Fact]
    public void LapCountsOnlyAfterEveryCheckpointInOrder()
    {
        Host.Race(1);
        Host.Run("wait 14");
        Transform truck = GameObject.FindWithTag("Player").transform;
        // Places the truck on each listed checkpoint in turn, letting 0.05 s pass at each so that
        // the crossing registers, then returns the lap count.
        string Visit(params int[] gates)
        {
            foreach (int gate in gates)
            {
                truck.position = Manager.checkpoints[gate].transform.position;
                Host.Run("wait 0.05");
            }
            return Manager.lapNum.ToString();
        }
        // The first pass over checkpoint 0 starts lap 1. Skipping checkpoint 1 earns nothing, the
        // full order 1, 2, 3, 0 adds a lap, and crossing 0 again on its own adds none.
        Assert.Equal("1", Visit(0));
        Assert.Equal("1", Visit(2, 3, 0));
        Assert.Equal("2", Visit(1, 2, 3, 0));
        Assert.Equal("2", Visit(0));
        Assert.True(truck.GetComponent<Vehicle>().truckClassReference.bestLap < 1000);
        Host.NoErrors();
    }

    [Fact]
    public void ResultsShowDashesForUnfinishedTrucks()
    {
        // Builds the results screen without a race: three trucks are added to truckTab and GUI_fin
        // 1 is loaded directly, with pos 2 marking the player's row.
        Host.Start();
        Host.Run("wait 3");
        scene_manager_script sm = Singleton<scene_manager_script>.Instance;
        sm.pos = 2;
        sm.truckTab.AddRange(new[]
        {
            new truckClass { Name = "Slow", totalTime = 3000 },
            new truckClass { Name = "Second", totalTime = 75.042f, bestLap = 24.5f },
            new truckClass { Name = "First", totalTime = 70.5f, bestLap = 23.25f },
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("GUI_fin 1");
        string shown = Host.Run("wait 0.1", "show");
        // Rows are sorted by totalTime. 23.25 s shows as 00' 23'' 250 and 70.5 s as 01' 10'' 500,
        // while a totalTime of 3000 shows dashes for both times.
        Assert.Contains("label row1_name: First\nlabel row1_best: 00' 23'' 250\nlabel row1_total: 01' 10'' 500", shown);
        Assert.Contains("label row2_name: Second", shown);
        Assert.Contains("label row3_name: Slow\nlabel row3_best: ---\nlabel row3_total: ---", shown);
        Assert.Contains("label selected2", shown);
        Assert.DoesNotContain("label selected1", shown);
    }
}
