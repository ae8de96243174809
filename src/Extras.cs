using System;
using BepInEx.Logging;

internal static class Extras
{
    /// <summary>
    /// Set once loadResources has run, so a repeated load is skipped and a failed one is retried on
    /// a later OnModsInit call.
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
                        loadResources(self);
                        _initialized = true;
                    }
                }
                catch (Exception) {}
            }
        );
    }
}
