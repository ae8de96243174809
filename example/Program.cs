// The host's part, and no more: loads the mod folder the way the game and BepInEx do, then plays
// one short scene on the stand-in game in stubs/.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        /// <summary>The mod folder, found upward from where the program runs.</summary>
        public static string ModFolder
        {
            get
            {
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string folder = Path.Combine(dir.FullName, "mod");
                    if (File.Exists(Path.Combine(folder, "modinfo.json")))
                    {
                        return folder;
                    }
                }
                throw new DirectoryNotFoundException("No mod folder with a modinfo.json above " + AppDomain.CurrentDomain.BaseDirectory);
            }
        }

        /// <summary>
        /// Starts the game with the mod: its modinfo.json id joins the active mods, each class
        /// marked [BepInPlugin] in plugins/ is created and enabled, then the game inits its mods.
        /// </summary>
        public static RainWorld Start(string modFolder)
        {
            var modInfo = JObject.Parse(File.ReadAllText(Path.Combine(modFolder, "modinfo.json")));
            ModManager.ActiveMods.Add(new ModManager.Mod { id = (string)modInfo["id"], path = modFolder });
            foreach (string dll in Directory.GetFiles(Path.Combine(modFolder, "plugins"), "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes().Where(t => t.IsDefined(typeof(BepInPlugin), false)))
                {
                    object plugin = Activator.CreateInstance(type);
                    type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(plugin, null);
                }
            }
            var rainWorld = new RainWorld();
            rainWorld.OnModsInit();
            rainWorld.PostModsInit();
            return rainWorld;
        }

        /// <summary>The slugcat the mod's SlugBase definition makes.</summary>
        public static SlugcatStats.Name Slugcat(string modFolder)
        {
            string definition = Directory.GetFiles(Path.Combine(modFolder, "slugbase"), "*.json").First();
            return new SlugcatStats.Name((string)JObject.Parse(File.ReadAllText(definition))["id"]);
        }

        public static void Main()
        {
            string modFolder = ModFolder;
            RainWorld rainWorld = Start(modFolder);
            SlugcatStats.Name slugcat = Slugcat(modFolder);

            var scene = new Scene(rainWorld, slugcat);
            Player player = scene.AddPlayer(slugcat, 5, new Vector2(200f, 100f));
            Creature creature = scene.Add(new Lizard(scene.Abstract(CreatureTemplate.Type.GreenLizard), new Vector2(250f, 100f)));
            player.bodyMode = Player.BodyModeIndex.Crawl;
            for (int frame = 0; frame < 31; frame++)
            {
                player.input[0] = new Player.InputPackage { pckp = true, y = -1 };
                scene.room.Update();
            }
            Console.WriteLine($"{slugcat.value} after holding grab+down for 31 frames while crawling:");
            Console.WriteLine($"food: {player.FoodInStomach}");
            Console.WriteLine($"player stun: {player.stun}");
            Console.WriteLine($"creature stun: {creature.stun}");
            Console.WriteLine($"creature damage: {creature.lastDamage} ({creature.lastDamageType})");
        }
    }
}
