using UnityEngine;

public class iADBanner : MonoBehaviour { 
    // iAd Banner

    public bool ShowBannerAtStart = true;   // Set this in the inspector
}
