// Stand-ins for two other mods the plugin builds on: SlugBase (the feature flags it declares)
// and DressMySlugcat (the sprite defaults it installs). Neither is served here; these hold only
// what the plugin calls. They are not SlugBase or DressMySlugcat.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SlugBase
{
    public class SlugBaseCharacter
    {
    }
}

namespace SlugBase.DataTypes
{
    public class PlayerColor
    {
    }
}

namespace SlugBase.SaveData
{
    public class SlugBaseSaveData
    {
    }
}

namespace SlugBase.Features
{
    /// <summary>A feature read per player from a slugcat definition, known by its id.</summary>
    public class PlayerFeature<T>
    {
        public string ID { get; }

        public PlayerFeature(string id)
        {
            ID = id;
        }
    }

    public static class FeatureTypes
    {
        public static PlayerFeature<bool> PlayerBool(string id) => new PlayerFeature<bool>(id);
    }
}

namespace DressMySlugcat
{
    public class CustomSprite
    {
        public string Sprite;
        public string SpriteSheetID;
        public Color Color;
    }

    public class CustomTail
    {
        public float Length;
        public float Wideness;
        public float Roundness;
        public bool AsymTail;
        public bool ForbidTailResize;
    }

    public class Customization
    {
        public string Slugcat;
        public int PlayerNumber;
        public List<CustomSprite> CustomSprites = new List<CustomSprite>();
        public CustomTail CustomTail = new CustomTail();
    }

    public static class SpriteDefinitions
    {
        public static readonly List<Customization> SlugcatDefaults = new List<Customization>();

        public static void AddSlugcatDefault(Customization customization) => SlugcatDefaults.Add(customization);
    }
}
