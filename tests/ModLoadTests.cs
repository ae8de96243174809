using System.Linq;
using DressMySlugcat;
using Xunit;

namespace TheSparky.Tests
{
    public class ModLoadTests
    {
        [Fact]
        public void WithTheModActivePostModsInitAddsFourSpriteDefaultsOnce()
        {
            Host.RainWorld.PostModsInit();
            Assert.Equal(new[] { 0, 1, 2, 3 }, SpriteDefinitions.SlugcatDefaults.Select(d => d.PlayerNumber));
            Assert.All(SpriteDefinitions.SlugcatDefaults, d => Assert.Equal("SparkyCat", d.Slugcat));
            Assert.All(SpriteDefinitions.SlugcatDefaults, d => Assert.Equal(9, d.CustomSprites.Count(s => s.SpriteSheetID == "Dalraria.TheSparky")));
        }
    }
}
