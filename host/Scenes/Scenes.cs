// Host: registers the builder of every scene the code loads, under the scene's name.
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Maps each scene name to the builder that creates it. For the game, event, tutorial and main
/// scenes, the name equals the root name the builder passes to Root.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Register("Main", MainScene.Build);
        Register("Login", AccountScenes.Login);
        Register("Dashboard", AccountScenes.Dashboard);
        Register("PlayerSetup", GameScenes.PlayerSetup);
        Register("SharkPlacement", GameScenes.SharkPlacement);
        Register("TutorialSelection", GameScenes.TutorialSelection);
        Register("Game", GameScenes.Game);
        Register("ScoreCorrection", GameScenes.ScoreCorrection);
        Register("MarkerReturn", GameScenes.MarkerReturn);
        Register("BoardFillUp", GameScenes.BoardFillUp);
        Register("SharkMovement", GameScenes.SharkMovement);
        Register("NextPlayer", GameScenes.NextPlayer);
        Register("Victory", GameScenes.Victory);
        Register("Feedback", GameScenes.Feedback);
        Register("Credits", GameScenes.Credits);
        Register("SeahorseEvent", EventScenes.SeahorseEvent);
        Register("FlowInversionEvent", EventScenes.FlowInversionEvent);
        Register("AnchorEvent", EventScenes.AnchorEvent);
        Register("BombEvent", EventScenes.BombEvent);
        Register("HookEvent", EventScenes.HookEvent);
        Register("SharkEvent", EventScenes.SharkEvent);
        Register("TreasureEvent", EventScenes.TreasureEvent);
        Register("Tutorial", TutorialScene.Build);
    }

    /// <summary>
    /// Hands the name and builder on to SceneManager.RegisterScene.
    /// </summary>
    private static void Register(string name, Action build)
    {
        SceneManager.RegisterScene(name, build);
    }
}
