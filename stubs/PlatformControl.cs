// Stand-in for the platform's ad SDK bridge (not the real SDK): prints which ad it would show and answers that it was watched to its end.
using UnityEngine;

public class PlatformControl
{
    public static PlatformControl Instance = new PlatformControl();
    public static bool gameFirstMain = true;

    public delegate void ADSDKDelegate(bool result);
    public ADSDKDelegate sdkCallBack;

    public enum ADSDKEventType { PlatformCustom, PlatformSquare, PlatformFloater, NativeAdEntrance, PlatformDissolve, PlatformCoin, PlatformGrid, PlatformLabel }

    public void SDKCallBack(int type)
    {
        System.Console.WriteLine("广告: " + (ADSDKEventType)type);
        sdkCallBack(true);
    }
}

public static class SDK
{
    public static void exitGame() => Application.Quit();
}
