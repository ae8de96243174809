/*
 * Registers default DressMySlugcat sprites and a tail shape for the SparkyCat slugcat. Hook
 * attaches a PostModsInit handler that runs after the game's own method. When a mod with id
 * SparkyCat is active, that handler calls SetupDMSSprites once per process.
 */
using BepInEx;
using BepInEx.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DressMySlugcat;
using static DressMySlugcat.CustomSprite;
using Custom = DressMySlugcat.Customization;
using System.Security.Permissions;
using SlugBase.DataTypes;
using SlugBase;
using RWCustom;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Smoke;
using MonoMod;

namespace TheSparky
{
    public class DMS : UpdatableAndDeletable
    {
        /// <summary>
        /// Static, so it is shared by every DMS instance and stays set for the rest of the process.
        /// </summary>
        public static bool IsPostInit;
       
        public void Hook()
        {
            On.RainWorld.PostModsInit += RainWorld_PostModsInit;
        }

        private void RainWorld_PostModsInit(On.RainWorld.orig_PostModsInit orig, RainWorld self)
        {
            orig(self);

            try
            {
                if (IsPostInit)
                    return;

                // The flag is set before the mod check and the setup, so an inactive mod or a
                // failed setup is not retried on a later PostModsInit; exceptions are swallowed by
                // the empty catch.
                IsPostInit = true;

                if (ModManager.ActiveMods.Any(mod => mod.id == "SparkyCat"))
                {
                    SetupDMSSprites();
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetupDMSSprites()
        {
            string Sheet = "Dalraria.TheSparky";
            // Adds one default entry for each player number from 0 through 3, identical apart from
            // PlayerNumber.
            for (int i = 0; i < 4; i++)
            {
                // Each entry also carries a tail of length 7.5, wideness 1.25 and roundness 0.1,
                // asymmetric, with resizing allowed because ForbidTailResize is false.
                SpriteDefinitions.AddSlugcatDefault(new Custom
                {
                    Slugcat = "SparkyCat",
                    PlayerNumber = i,

                    CustomSprites = new List<CustomSprite>
                    {
                        new CustomSprite
                        {
                            // All nine body parts come from the same sheet; only FACE sets a
                            // colour, white.
                            Sprite = "HEAD", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "FACE", SpriteSheetID = Sheet,
                            Color = Color.white,
                        },
                        new CustomSprite
                        {
                            Sprite = "BODY", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "ARMS", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "HIPS", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "LEGS", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "EXTRAS", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "PIXEL", SpriteSheetID = Sheet,
                        },
                        new CustomSprite
                        {
                            Sprite = "TAIL", SpriteSheetID = Sheet,
                        }
                    },

                    CustomTail = new CustomTail
                    {
                        Length = 7.5f,
                        Wideness = 1.25f,
                        Roundness = 0.1f,
                        AsymTail = true,
                        ForbidTailResize = false,
                    }
                });
            }
        }
    }
}
