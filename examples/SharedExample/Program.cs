// Exemple : un autre mod de la famille, avec sa propre copie du code partagé, s'en sert pour ses traductions, ses
// règles de vote et ses règles de victoire.
using System;
using BepInEx.Logging;
using LycansMods.Shared;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

// Shows the shared code from another mod's side. It adds a French and English text and reads it
// back under each language, then checks the game's "UI Text" table before and after the game
// switches to French. Next it runs a vote through the hook pipeline. Last, it asks the victory
// rules twice: once with the score at its maximum and once during a meeting.
Log.Use(new ManualLogSource("SharedExample"));
GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
// Reads the entry from the game's own "UI Text" table, as the game would; it is only called after
// game.Spawned(), which is when the shared texts are written into that table.
string UiText() => LocalizationSettings.StringDatabase.GetTable("UI Text").GetEntry("example.hello").Value;

Translations.Add("example.hello", "Bonjour", "Hello");
Translations.SetLanguage("fr");
Console.WriteLine($"fr : {Translations.Get("example.hello")}");
Translations.SetLanguage("en");
Console.WriteLine($"en : {Translations.Get("example.hello")}");
game.Spawned();
Console.WriteLine($"« UI Text » après Spawned : {UiText()}");
// With "auto" the game's locale decides, so switching the game to French rewrites the table entry
// in French.
Translations.SetLanguage("auto");
LocalizationSettings.SelectedLocale = Locale.CreateLocale("fr");
Console.WriteLine($"« UI Text » après passage du jeu en français : {UiText()}");

var alice = new PlayerController { Ref = new PlayerRef { PlayerId = 1 } };
var bob = new PlayerController { Ref = new PlayerRef { PlayerId = 2 } };
// Before steps run from low to high priority, so the priority 10 step sets Alice's weight to 2 and
// the priority 20 step then adds 1, giving 3; Bob, never set, reads 1.
VoteRules.Before(20, "Exemple", vote => vote.SetWeight(alice, vote.GetWeight(alice) + 1));
VoteRules.Before(10, "Exemple", vote => vote.SetWeight(alice, 2));
VoteRules.After(10, "Exemple", vote => Console.WriteLine(
    $"Vote : poids d'Alice {vote.GetWeight(alice)}, de Bob {vote.GetWeight(bob)} ; éliminé : joueur {vote.Eliminated.Ref.PlayerId}"));
var data = VoteRules.NewData();
// The After step reads the eliminated player from this key.
data["eliminated"] = bob;
// RunBefore returns false when a Before step cancels the vote, and then the After phase is
// skipped.
if (HookPipeline.RunBefore(VoteRules.Method, data)) HookPipeline.RunAfter(VoteRules.Method, data);

// Rules are asked by priority and the first answer other than NoOpinion wins, so during a meeting
// Continue beats the Village rule.
VictoryRules.Decide(10, "Exemple", victory => victory.IsMeeting ? VictoryDecision.Continue : VictoryDecision.NoOpinion);
VictoryRules.Decide(20, "Exemple", victory => victory.Score >= victory.MaxScore ? VictoryDecision.Village : VictoryDecision.NoOpinion);
game.Score = game.MaxScore = 12;
// With score 12 of 12, the priority 20 rule answers Village whenever the priority 10 rule has no
// opinion.
Console.WriteLine($"Victoire (score {game.Score}/{game.MaxScore}) : {(VictoryDecision)VictoryRules.Run(true, 1, 4)}");
GameManager.State = new GameState { Current = GameState.EGameState.Meeting };
Console.WriteLine($"Victoire pendant la réunion : {(VictoryDecision)VictoryRules.Run(true, 1, 4)}");
