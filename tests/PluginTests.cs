/*
 * Tests the potion plugin and the shared registries within one AppDomain, as in the game. The
 * static Game class loads the plugin once with the console redirected, keeps its load log and
 * spawns the GameManager. Tests read the plugin's settings through Bind, which returns entries the
 * plugin already bound. Each test puts back any setting it changed, because the plugin and its
 * config live for the whole run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BepInEx;
using BepInEx.Configuration;
using LycansMod.PotionEnhanced;
using LycansMods.Shared;
using UnityEngine;
using Xunit;

// L'état partagé vit dans l'AppDomain, comme en jeu : les tests passent un par un et le plugin n'est chargé qu'une fois.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static readonly StringWriter Out = new StringWriter();
    public static readonly Plugin Plugin;
    public static readonly string LoadLog;

    static Game()
    {
        // Redirected before the plugin is created, so its load message lands in Out and is copied
        // into LoadLog.
        Console.SetOut(Out);
        Plugin = new GameObject("BepInEx").AddComponent<Plugin>();
        LoadLog = Out.ToString();
        new GameObject("GameManager").AddComponent<GameManager>().Spawned();
    }

    public static string Capture(Action action)
    {
        // Clears the buffer so only the action's output is returned; the load log was already
        // copied out.
        Out.GetStringBuilder().Clear();
        action();
        return Out.ToString();
    }

    /// <summary>
    /// For a section and key the plugin has bound, Bind returns that entry and ignores default(T);
    /// an unknown key creates a new entry instead.
    /// </summary>
    public static ConfigEntry<T> Entry<T>(string section, string key) => Plugin.Config.Bind(section, key, default(T), "");
}

public class PluginTests
{
    /// <summary>
    /// The attribute is required: the stub BaseUnityPlugin constructor reads its Name for the
    /// logger.
    /// </summary>
    [BepInPlugin("test.beta", "Beta", "0.1")]
    private class BetaPlugin : BaseUnityPlugin { }

    [Fact]
    public void Load_BindsBothEntriesForEachEffect_AndLogsLoaded()
    {
        ICollection<(string Section, string Key)> keys = Game.Plugin.Config.Keys;
        Assert.Equal(10, keys.Count(k => k.Section == "Actives"));
        // Assert.Equal compares the key sequences in order, so both sections must list the same
        // effects in the same order.
        Assert.Equal(keys.Where(k => k.Section == "Actives").Select(k => k.Key), keys.Where(k => k.Section == "Durées").Select(k => k.Key));
        Assert.Contains("Lycans Potion Enhanced 1.0.1 chargé.", Game.LoadLog);
    }

    [Fact]
    public void DevModeGuard_RefusesAnUnstableModUntilDevModeIsOn()
    {
        BetaPlugin beta = new GameObject("Beta").AddComponent<BetaPlugin>();
        // With DevMode off, a "beta" mod is refused and a warning names it; a "stable" one passes.
        string log = Game.Capture(() => Assert.False(DevMode.Guard(beta, "Beta", "beta")));
        Assert.Contains("Warning", log);
        Assert.Contains("Beta", log);
        Assert.True(DevMode.Guard(beta, "Beta", "stable"));
        // Bound on beta's own Config, so the switch belongs to that plugin alone.
        beta.Config.Bind("Dev", "DevMode", false, "").Value = true;
        Assert.True(DevMode.Guard(beta, "Beta", "beta"));
    }

    [Fact]
    public void Draw_LeavesOutSwitchedOffPotions_AndSetsDurations()
    {
        GameManager game = GameManager.Instance;
        Effect invisibility = game.Effects.OfType<InvisibilityEffect>().Single();
        float gameDuration = invisibility.duration;
        Game.Entry<bool>("Actives", "FlatulenceEffect").Value = false;
        Game.Entry<int>("Durées", "InvisibilityEffect").Value = 120;
        Game.Entry<int>("Durées", "NightVision").Value = 90;
        List<Effect> drawn = game.DrawPotions(game.Effects, 200);
        // Settings are put back before asserting, so a failing assertion cannot leave them changed
        // for other tests.
        Game.Entry<bool>("Actives", "FlatulenceEffect").Value = true;
        Game.Entry<int>("Durées", "NightVision").Value = 0;
        Assert.DoesNotContain(drawn, effect => effect is FlatulenceEffect);
        Assert.Contains(drawn, effect => effect is AuditionEffect);
        // A switched-off potion is left out of the draw but stays in the game's effect list.
        Assert.Equal(10, game.Effects.Count);
        Assert.Equal(120, invisibility.duration);
        Assert.Equal(90, game.Effects.OfType<NightVisionEffect>().Single().duration);

        // A duration of 0 hands the effect back its game duration at the next draw.
        Game.Entry<int>("Durées", "InvisibilityEffect").Value = 0;
        game.DrawPotions(game.Effects, 1);
        Assert.Equal(gameDuration, invisibility.duration);
    }

    [Fact]
    public void Panel_OpensOnItsKey_SwitchesAPotion_AndKeepsDurationsWithinBounds()
    {
        // Feeds one input, runs one frame and returns only that frame's output.
        string RunFrame(Action input) => Game.Capture(() => { input(); Frame.Run(); });
        // Reads the control number captured by the pattern's first group from the frame text.
        int Control(string frame, string pattern) => int.Parse(Regex.Match(frame, pattern).Groups[1].Value);

        string frame = RunFrame(() => Frame.Press(KeyCode.F8));
        Assert.Contains("== potions ==", frame);
        Assert.Contains("-- native --", frame);
        // Enters on the Flatulence switch, found as a checked toggle, to turn it off.
        RunFrame(() => Frame.Enter(Control(frame, @"#(\d+) \[x\] Lycans Flatulence \(jeu\)"), null));
        Assert.False(Game.Entry<bool>("Actives", "FlatulenceEffect").Value);
        // Types 500 into the 0-300 Invisibility duration field; the panel stores 300.
        RunFrame(() => Frame.Enter(Control(frame, @"Lycans Invisibilité \(jeu\)[\s\S]*?Durée \(s\) \(0-300\)[^#]*#(\d+) «0»"), "500"));
        Assert.Equal(300, Game.Entry<int>("Durées", "InvisibilityEffect").Value);
        // A second F8 closes the panel, so the next frame draws nothing.
        Assert.Empty(RunFrame(() => Frame.Press(KeyCode.F8)));

        Game.Entry<bool>("Actives", "FlatulenceEffect").Value = true;
        Game.Entry<int>("Durées", "InvisibilityEffect").Value = 0;
    }

    [Fact]
    public void ModRegistry_WarnsWhenASecondModDeclaresAFeature()
    {
        // Forces the static constructor so the plugin has already declared "potions:native" before
        // another GUID claims it.
        _ = Game.Plugin;
        string log = Game.Capture(() => ModRegistry.Register("lycans.other", new[] { "potions:native" }));
        Assert.Contains(Plugin.Guid, log);
        Assert.Contains("lycans.other", log);
    }
}
