/*
 * Global settings: three compile-time flags, all false, plus mutable statics for pad use, a
 * control string, the 1280x720 resolution and full screen.
 */
using Microsoft.Xna.Framework;

public static class Constants
{

    public const bool IS_EDITOR_ENABLED = false;
    public const bool IS_TRIAL = false;
    public const bool IS_DEBUG_OPTS = false;
    public static bool WAS_PAD_USED = false;

    public static string CONTROL_PREFIX = "_PC";


    public static Vector2 CURR_RESOLUTION = new Vector2(1280, 720);
    
    public static bool isFullScreen = true;
    
}
