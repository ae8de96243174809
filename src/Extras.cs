using System;
using BepInEx.Logging;

internal static class Extras
{
    /// <summary>
    /// Set before loadResources runs, so a failing or repeated load is never retried on a later
    /// OnModsInit call.
    /// </summary>
    private static bool _initialized;

    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return new On.RainWorld.hook_OnModsInit(
            (orig, self) =>
            {
                orig.Invoke(self);

                try
                {
                    if (!_initialized)
                    {
                        _initialized = true;
                        loadResources(self);
                    }
                }
                catch (Exception) {}
            }
        );
    }
}
