/*
 * Sets slot 1 of the shared Jolly Co-op options to Sparky and builds that slot's selector. It
 * checks the pup button's icon names before and after Toggle, and the file the icon loaded. Slot 1
 * is left set to Sparky afterward.
 */
using JollyCoop.JollyMenu;
using Xunit;

namespace TheSparky.Tests
{
    public class MenuTests
    {
        [Fact]
        public void ASparkySlotsPupButtonShowsTheSparkyIcons()
        {
            Host.RainWorld.options.jollyPlayerOptionsArray[1].playerClass = Host.Sparky;
            var selector = new JollyPlayerSelector(1);
            Assert.Equal("Sparky_pup_off", selector.pupButton.symbolNameOff);

            selector.pupButton.Toggle();
            Assert.Equal("Sparky_pup_on", selector.pupButton.symbol.sprite.elementName);
            Assert.EndsWith("Sparky_pup_on.png", selector.pupButton.symbol.loadedPath);
            Assert.Equal(selector.pupButton.symbolNameOn, selector.pupButton.symbol.fileName);
        }
    }
}
