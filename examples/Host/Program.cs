// Le départ : fait ce que BepInEx et le jeu feraient, et rien de plus. Charge le plugin, lance la partie, puis lit
// une commande par ligne (key NAME, click N, set N VALUE, draw, quit) et joue une frame Unity après chacune.
using System;
using System.Linq;
using LycansMod.PotionEnhanced;
using UnityEngine;

new GameObject("BepInEx").AddComponent<Plugin>();
GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
game.Spawned();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string[] words = line.Trim().Split(' ', 3);
    switch (words[0])
    {
        case "key" when Enum.TryParse(words[1], out KeyCode key):
            Frame.Press(key);
            break;
        case "click":
            Frame.Enter(int.Parse(words[1]), null);
            break;
        case "set":
            Frame.Enter(int.Parse(words[1]), words[2]);
            break;
        case "draw":
            foreach (Effect effect in game.DrawPotions(game.Effects, 30).Distinct())
                Console.WriteLine($"{effect.GetType().Name} {effect.duration}");
            break;
    }
    Frame.Run();
}
