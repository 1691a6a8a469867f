// Stand-ins for the device and store plug-ins OUTRACE's scripts call: the Spine renderer (Spine.Unity.SkeletonGraphic),
// the Android yes/no dialog (FantomLib), the Taptic engine (TapticPlugin: none here), the phone's share sheet
// (IOSSocialManager: writes what is shared) and the no-ads purchase (NoAds: the billing answers unpaid).
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace FantomLib
{
    public class YesNoDialogController : Behaviour
    {
        public void Show() => gameObject.SetActive(true);
    }
}

namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Medium
    }

    public static class TapticManager
    {
        public static bool IsSupported() => false;

        public static void Impact(ImpactFeedback feedback)
        {
        }
    }
}

public class IOSSocialManager
{
    public static readonly IOSSocialManager Instance = new IOSSocialManager();

    public void ShareMedia(string text, Texture2D texture) => Debug.Log("Share: " + text);
}

public static class NoAds
{
    // Never set by the purchase stand-in; only a test's own call sets it.
    public static bool noAdsEnabled;
}
