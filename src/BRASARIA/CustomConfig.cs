/*
 * Editor-created asset holding per-platform Chartboost app IDs and signatures plus banner and
 * interstitial ad unit IDs; ChartboostManager reads the Chartboost values when one is assigned.
 */
using UnityEngine;

namespace BRASARIA
{
    [CreateAssetMenu(fileName = "CustomConfig", menuName = "BRASARIA/Custom Config", order = 1)]
    public class CustomConfig : ScriptableObject
    {
        public string ChartboostIdAndroid;
        public string ChartboostSignatureAndroid;
        public string ChartboostIdIOS;
        public string ChartboostSignatureIOS;
        public string AdUnitIdAndroid;
        public string AdUnitIdIOS;
        public string InterstitialAdUnitIdAndroid;
        public string InterstitialAdUnitIdIOS;
    }
}
