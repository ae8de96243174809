// Stand-in for the game's co-op menu and its images (the host program that loads the mod, with
// Futile's sprite): the player selector's pup button, a toggle button with its icon, and a menu
// illustration that loads an image from the active mods' folders and fails when it is absent.
// Only what the mod calls, with plain bodies of the stand-in's own. It is not the game.
using System.IO;

public class FSprite
{
    public string elementName;

    public void SetElementByName(string elementName) => this.elementName = elementName;
}

namespace Menu
{
    public class MenuIllustration
    {
        public string folderName;
        public string fileName;
        public string loadedPath;
        public FSprite sprite = new FSprite();

        public MenuIllustration(string folderName, string fileName)
        {
            this.folderName = folderName;
            this.fileName = fileName;
        }

        public void LoadFile()
        {
            loadedPath = AssetManager.ResolveFilePath(Path.Combine(folderName, fileName + ".png"));
            if (loadedPath == null)
            {
                throw new FileNotFoundException($"No image {fileName} in any active mod's {folderName}");
            }
        }
    }
}

namespace JollyCoop.JollyMenu
{
    public class JollyPlayerOptions
    {
        public SlugcatStats.Name playerClass;
    }

    public class JollyPlayerSelector
    {
        public int index;
        public SymbolButtonToggle pupButton;

        public JollyPlayerSelector(int index)
        {
            this.index = index;
            pupButton = new SymbolButtonToggle("pup_on", GetPupButtonOffName(), false);
        }

        public JollyPlayerOptions JollyOptions(int index) => RWCustom.Custom.rainWorld.options.jollyPlayerOptionsArray[index];

        public string GetPupButtonOffName() => On.JollyCoop.JollyMenu.JollyPlayerSelector.Chain_GetPupButtonOffName(self => "pup_off")(this);
    }

    public class SymbolButtonToggle
    {
        public string symbolNameOn;
        public string symbolNameOff;
        public bool isToggled;
        public Menu.MenuIllustration symbol;

        public SymbolButtonToggle(string symbolNameOn, string symbolNameOff, bool isToggled)
        {
            this.symbolNameOn = symbolNameOn;
            this.symbolNameOff = symbolNameOff;
            this.isToggled = isToggled;
            symbol = new Menu.MenuIllustration("illustrations", symbolNameOff);
        }

        public void Toggle()
        {
            isToggled = !isToggled;
            LoadIcon();
        }

        public void LoadIcon() => On.JollyCoop.JollyMenu.SymbolButtonToggle.Chain_LoadIcon(self =>
        {
            self.symbol.fileName = self.isToggled ? self.symbolNameOn : self.symbolNameOff;
            self.symbol.LoadFile();
            self.symbol.sprite.SetElementByName(self.symbol.fileName);
        })(this);
    }
}
