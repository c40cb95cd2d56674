/*
 * Tests the shared hook pipeline, the vote and victory rules built on it, and the translations.
 * Steps registered here stay registered for the whole AppDomain. Each test therefore uses its own
 * method name or checks only what its own steps record. The translation test also reads the game's
 * "UI Text" table, and it needs the plugin loaded first.
 */
using System;
using System.Collections.Generic;
using LycansMods.Shared;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using Xunit;

public class SharedTests
{
    [Fact]
    public void Pipeline_RunsByPriority_LogsAFailingStep_AndRunsTheAfterPhase()
    {
        var order = new List<string>();
        // Every step registered this way appends its owner, so the list shows the order in which
        // steps ran.
        void Add(int priority, string owner, HookPhase phase) =>
            HookPipeline.Register("test.order", priority, owner, phase, _ => order.Add(owner));
        // Registered out of order: a (1) must run first, and b and c share priority 5, running in
        // registration order.
        Add(5, "b", HookPhase.Before);
        Add(0, "after", HookPhase.After);
        Add(1, "a", HookPhase.Before);
        Add(5, "c", HookPhase.Before);
        // The throwing step at priority 3 must only be logged under its owner; RunBefore still
        // returns true and c still runs.
        HookPipeline.Register("test.order", 3, "broken", HookPhase.Before, _ => throw new InvalidOperationException("boom"));
        var data = new Dictionary<string, object>();

        // RunBefore leaves the After step alone; it runs only in RunAfter.
        string log = Game.Capture(() => Assert.True(HookPipeline.RunBefore("test.order", data)));
        Assert.Equal(new[] { "a", "b", "c" }, order);
        Assert.Contains("broken", log);
        HookPipeline.RunAfter("test.order", data);
        Assert.Equal(new[] { "a", "b", "c", "after" }, order);
    }

    [Fact]
    public void VoteRules_WeighVotes_AndCancelStopsTheLaterBeforeSteps()
    {
        var alice = new PlayerController { Ref = new PlayerRef { PlayerId = 1 } };
        var bob = new PlayerController { Ref = new PlayerRef { PlayerId = 2 } };
        int later = 0, aliceWeight = 0, bobWeight = 0;
        PlayerController eliminated = null;
        // The second SetWeight replaces the first, so Alice ends at 2, not 5; Bob is never set and
        // reads 1.
        VoteRules.Before(1, "test", vote => { vote.SetWeight(alice, 3); vote.SetWeight(alice, 2); });
        // Cancelling makes RunBefore return false and skips the priority 3 step, so later stays 0.
        VoteRules.Before(2, "test", vote => vote.Cancel = true);
        VoteRules.Before(3, "test", vote => later++);
        VoteRules.After(1, "test", vote => (aliceWeight, bobWeight, eliminated) = (vote.GetWeight(alice), vote.GetWeight(bob), vote.Eliminated));
        var data = VoteRules.NewData();
        data["eliminated"] = bob;

        Assert.False(HookPipeline.RunBefore(VoteRules.Method, data));
        // Called regardless of the cancel, to check that the After step still sees the weights and
        // the eliminated player.
        HookPipeline.RunAfter(VoteRules.Method, data);
        Assert.Equal(0, later);
        Assert.Equal((2, 1), (aliceWeight, bobWeight));
        Assert.Same(bob, eliminated);
    }

    [Fact]
    public void VictoryRules_ReturnTheFirstFirmDecisionByPriority()
    {
        var asked = new List<int>();
        VictoryRules.Decide(1, "test", victory => { asked.Add(1); return VictoryDecision.NoOpinion; });
        // With only NoOpinion answers, Run returns NoOpinion as an int.
        Assert.Equal((int)VictoryDecision.NoOpinion, VictoryRules.Run(false, 1, 3));
        VictoryRules.Decide(3, "test", victory => { asked.Add(3); return VictoryDecision.Village; });
        VictoryRules.Decide(2, "test", victory =>
        {
            asked.Add(2);
            return victory.WolvesAlive >= victory.OthersAlive ? VictoryDecision.Wolves : VictoryDecision.NoOpinion;
        });
        // Cleared so the earlier Run's call to the priority 1 rule does not count.
        asked.Clear();

        Assert.Equal((int)VictoryDecision.Wolves, VictoryRules.Run(false, 2, 2));
        // With two wolves against two others, the priority 2 rule answers Wolves, and the priority
        // 3 rule is never asked.
        Assert.Equal(new[] { 1, 2 }, asked);
    }

    [Fact]
    public void Translations_FallBack_HandTheChoiceOn_AndFillTheGameTable()
    {
        // Makes sure the plugin has loaded before the language setting is published.
        _ = Game.Plugin;
        string saved = null;
        Translations.PublishLanguageSetting("auto", choice => saved = choice);
        Translations.Add("test.both", "Bonjour", "Hello");
        Translations.Add("test.fr", "Seulement", null);
        // The choice goes to the save callback as given, even for a language with no texts.
        Translations.SetLanguage("de");
        Assert.Equal("de", saved);
        // German falls back to English; a text with no English falls back to French; an unknown
        // key comes back as the key itself.
        Assert.Equal("Hello", Translations.Get("test.both"));
        Assert.Equal("Seulement", Translations.Get("test.fr"));
        Assert.Equal("test.unknown", Translations.Get("test.unknown"));

        StringTable table = LocalizationSettings.StringDatabase.GetTable("UI Text");
        Assert.Equal("Hello", table.GetEntry("test.both").Value);
        Translations.SetLanguage(null);
        // With no language chosen the game's locale decides, and "fr-FR" still selects French.
        LocalizationSettings.SelectedLocale = Locale.CreateLocale("fr-FR");
        Assert.Equal("Bonjour", table.GetEntry("test.both").Value);
        table.GetEntry("test.both").Value = "";
        // Spawned writes the texts into the table again, replacing the blanked entry.
        GameManager.Instance.Spawned();
        Assert.Equal("Bonjour", table.GetEntry("test.both").Value);
    }
}
