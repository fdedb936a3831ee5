// Runs the game through the host's commands, as a player's session does.
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
    public static void Start()
    {
        Commands.Start();
        EngineHost.log = line => { };
    }

    public static string Run(params string[] lines)
    {
        StringBuilder output = new StringBuilder();
        foreach (string line in lines) output.AppendLine(Commands.Run(line));
        return output.ToString();
    }

    // The value that `get` prints.
    public static string Get(string obj, string path)
    {
        return Run("get \"" + obj + "\" " + path).Split(" = ")[1].Trim();
    }

    // Starts the game, makes the menu's choices and starts the race; the preview is skipped.
    public static void Race(int gameMode, int diff = 1, int plateforme = 0)
    {
        Start();
        Run("wait 3", "set scene_manager scene_manager_script.gameMode " + gameMode, "set scene_manager scene_manager_script.champTrack 1",
            "set scene_manager scene_manager_script.diff " + diff, "set scene_manager scene_manager_script.truck 3",
            "set scene_manager scene_manager_script.plateforme " + plateforme, "set scene_manager scene_manager_script.player_name Ann",
            "click scene_manager restart", "wait 1", "press Space");
    }

    // Drives the race to its end and waits for the results.
    public static string ToResults()
    {
        Run("drive on");
        for (int i = 0; i < 200 && !Scene().Contains("GUI_fin"); i++) Run("wait 1");
        return Run("drive off", "show");
    }

    public static string Scene() { return Run("show").Split('\n')[0]; }

    public static void NoErrors() { Assert.Empty(EngineHost.errors); }
}
