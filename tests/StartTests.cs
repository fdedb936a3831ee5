/*
 * Checks the splash and the main menu. After 1 s the splash has drawn the logo, and by 3 s the
 * menu is loaded with cursor and scene_manager kept across the load. The drawn cursor replaces the
 * system one only over a button, and not on Android.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashDrawsTheLogoThenLoadsTheMainMenu()
    {
        Host.Start();
        Assert.Contains("drawn: logo (0, 128, 1024, 512)", Host.Run("wait 1", "show"));
        Assert.Contains("scenes: SN_GUI_mainMenu (kept: cursor scene_manager)", Host.Run("wait 2", "show"));
        Host.NoErrors();
    }

    [Fact]
    public void CursorIsDrawnOverButtonsOnDesktopOnly()
    {
        Host.Start();
        Host.Run("wait 3");
        string shown = Host.Run("mouse 300 200 PlayButton", "wait 0.1", "show");
        Assert.Contains("drawn: cursor (300, 568, 24, 24)", shown);
        Assert.Contains("Cursor.visible: False", shown);
        Assert.Contains("Cursor.visible: True", Host.Run("mouse 10 10", "wait 0.1", "show"));
        // A label such as ranking_header does not count as a button, so the system cursor stays
        // visible over it.
        Assert.Contains("Cursor.visible: True", Host.Run("mouse 300 200 ranking_header", "wait 0.1", "show"));
        shown = Host.Run("device platform Android", "mouse 300 200 PlayButton", "wait 0.1", "show");
        Assert.DoesNotContain("drawn:", shown);
        Assert.Contains("Cursor.visible: True", shown);
        Host.NoErrors();
    }
}
