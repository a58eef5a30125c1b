/*
 * Rescales the orthographic camera size once at start, so a layout designed for nW by nH pixels
 * fits the current screen's aspect ratio.
 */
using UnityEngine;

public class AutoScaleCam : MonoBehaviour {
    public int nW = 640;
    public int nH = 960;

    // Use this for initialization
	void Start () {
        Camera camera = GetComponent<Camera> ();
        // E.g. a 1280x960 screen gives (1280/640)/(960/960)=2, which is above 1, so scaleSize =
        // 1280/960*960/640 = 2.
        float scaleHeight = ((float)Screen.width / nW) / ((float)Screen.height / nH);
        float scaleSize = 1;
        if (scaleHeight > 1) {
            scaleSize = (float)Screen.width / Screen.height * ((float)nH / nW);
        } else {
            scaleSize = (float)Screen.height / Screen.width * ((float)nW / nH);
        }
        camera.orthographicSize = camera.orthographicSize * scaleSize;
    }
	
	// Update is called once per frame
	void Update () {
    }

}
