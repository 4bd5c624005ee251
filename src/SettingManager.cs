/*
 * Holds game-wide tuning values and store links as static fields. Because they are not const, any
 * code can change them at run time.
 */
using UnityEngine;

public class SettingManager
{
    public static float SCREEN_SELECTABLE_PERCENT = 0.25f;
    public static float PIVOT_GRAVITY = 150.0f;
    public static int MAX_COMBO_MULTIPLIER = 16;
    public static int STRAND_COUNT = 3;

    public static void Hello() { Debug.Log("Hello World"); }

    public static float ONSTRAND_EXPLOSION_RADIUS = 8f;
    public static float ONSTRAND_EXPLOSION_POWER = 70f;
    public static float ONSTRAND_CAMSHAKE_DURATION = 0.5f;
    public static float ONSTRAND_CAMSHAKE_POWER = 0.1f;

    public static string IOS_STORE_URL = "https://itunes.apple.com/us/app/fuse-balls/id1320524185";
    public static string ANDROID_STORE_URL = "market://details?id=com.example.fuseballs";
}
