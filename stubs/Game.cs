// Stand-in for the game itself (its GameManager, game state, players and potion effects) and for its generated
// On.GameManager hooks: only what the mods call. The game's methods really run through every hook added, the
// last one added outermost.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Tables;
using static UnityEngine.Localization.Settings.LocalizationSettings;

public class GameManager : MonoBehaviour
{
    private static readonly System.Random Dice = new System.Random();

    public static GameManager Instance;
    public static GameState State;

    public int Score;
    public int MaxScore;

    /// <summary>The game's potion effects: one per type, with its game duration.</summary>
    public readonly List<Effect> Effects = new List<Effect>
    {
        new AuditionEffect { duration = 60 }, new FlatulenceEffect { duration = 30 }, new GiantEffect { duration = 20 },
        new GlowingEffect { duration = 45 }, new InvisibilityEffect { duration = 30 }, new NightVisionEffect { duration = 60 },
        new ParanoiaEffect { duration = 40 }, new SatiatedEffect { duration = 90 }, new SpeedEffect { duration = 20 },
        new TeleportationEffect { duration = 0 },
    };

    private void Awake() => Instance = this;

    /// <summary>The game is up: its "UI Text" table is there from now on.</summary>
    public void Spawned() => On.GameManager.Run(this, self =>
    {
        if (StringDatabase.GetTable("UI Text") == null) StringDatabase.Tables["UI Text"] = new StringTable();
    });

    /// <summary>Draws a match's potions, each at random from the effects handed in.</summary>
    public List<Effect> DrawPotions(List<Effect> effects, int count) => On.GameManager.Run(this, effects, count,
        (self, pool, n) => Enumerable.Range(0, pool.Count == 0 ? 0 : n).Select(_ => pool[Dice.Next(pool.Count)]).ToList());
}

public class GameState
{
    public EGameState Current;

    public enum EGameState { Play, Meeting }
}

public struct PlayerRef
{
    public int PlayerId;
}

public class PlayerController
{
    public PlayerRef Ref;
}

public class Effect
{
    public float duration;
}

public class AuditionEffect : Effect { }
public class FlatulenceEffect : Effect { }
public class GiantEffect : Effect { }
public class GlowingEffect : Effect { }
public class InvisibilityEffect : Effect { }
public class NightVisionEffect : Effect { }
public class ParanoiaEffect : Effect { }
public class SatiatedEffect : Effect { }
public class SpeedEffect : Effect { }
public class TeleportationEffect : Effect { }

namespace On
{
    public static class GameManager
    {
        public delegate void orig_Spawned(global::GameManager self);
        public delegate void hook_Spawned(orig_Spawned orig, global::GameManager self);
        public delegate List<Effect> orig_DrawPotions(global::GameManager self, List<Effect> effects, int count);
        public delegate List<Effect> hook_DrawPotions(orig_DrawPotions orig, global::GameManager self, List<Effect> effects, int count);

        public static event hook_Spawned Spawned;
        public static event hook_DrawPotions DrawPotions;

        internal static void Run(global::GameManager self, orig_Spawned body)
        {
            foreach (hook_Spawned hook in Spawned?.GetInvocationList() ?? new Delegate[0])
            {
                orig_Spawned inner = body;
                body = s => hook(inner, s);
            }
            body(self);
        }

        internal static List<Effect> Run(global::GameManager self, List<Effect> effects, int count, orig_DrawPotions body)
        {
            foreach (hook_DrawPotions hook in DrawPotions?.GetInvocationList() ?? new Delegate[0])
            {
                orig_DrawPotions inner = body;
                body = (s, e, n) => hook(inner, s, e, n);
            }
            return body(self, effects, count);
        }
    }
}
