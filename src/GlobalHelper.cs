/*
 * Static helpers for OnGUI drawing and scores. RATIO scales sizes by screen width against a
 * 1536-pixel reference, the rect helpers place textures relative to a point, and the score
 * properties read and write PlayerPrefs keys.
 */
using UnityEngine;

[System.Serializable]
public class GlobalHelper {

	public static float scale = 1f;
	public static float screen_ratio = 1536.0f;
    public static float RATIO 
	{
		get
		{
			// E.g. a 768-pixel-wide screen with scale 1 gives 768/1536 = 0.5.
			return Screen.width / screen_ratio * scale;
		}
	}

    public static int HI_SCORE
    {
        get
        {
            return PlayerPrefs.GetInt("HI_SCORE");
        }
        set
        {
            // Only a higher value is stored; SetHiScore writes any value.
            if (value > HI_SCORE)
            {
                PlayerPrefs.SetInt("HI_SCORE", value);
            }
        }
    }

    public static int TOTAL_SCORE
    {
        get
        {
            return PlayerPrefs.GetInt("TOTAL_SCORE");
        }
        set
        {
            // Assigning adds to the stored total rather than replacing it, so TOTAL_SCORE = 50
            // with 100 stored leaves 150.
            PlayerPrefs.SetInt("TOTAL_SCORE", TOTAL_SCORE + value);
        }
    }

    public static int CURRENT_SCORE
    {
        get
        {
            return PlayerPrefs.GetInt("CURRENT_SCORE");
        }
        set
        {
            PlayerPrefs.SetInt("CURRENT_SCORE", value);
        }
    }

    public static void RESET_SCORE()
    {
        PlayerPrefs.SetInt("TOTAL_SCORE", 0);
        PlayerPrefs.SetInt("HI_SCORE", 0);
    }

    public static void SetHiScore(int val)
    {
        PlayerPrefs.SetInt("HI_SCORE", val);
    }

    public static Rect RECT_CENTER(float x, float y, float w, float h)
    {
        return new Rect(x - w / 2f, y - h / 2f, w, h);
    }
    public static Rect RECT_CENTER(float x, float y, GUIStyle style)
    {
        // Size comes from the style's normal background texture scaled by RATIO, so that texture
        // must be set.
        float w = style.normal.background.width * RATIO;
        float h = style.normal.background.height * RATIO;
        return new Rect(x - w / 2f, y - h / 2f, w, h);
    }
    public static Rect RECT_RIGHT_TOP(float x, float y, GUIStyle style)
    {
        float w = style.normal.background.width * RATIO;
        float h = style.normal.background.height * RATIO;
        // Here x is the right edge and y the top edge.
        return new Rect(x - w, y, w, h);
    }

    public static int FONT_SIZE(int size)
    {
        return (int)(size * RATIO);
    }

    private static Texture2D _staticRectTexture;
	private static GUIStyle _staticRectStyle;
    
    public static void GUIDrawRect( Rect position, Color color )
	{
		if( _staticRectTexture == null )
		{
			_staticRectTexture = new Texture2D( 1, 1 );
		}
		
		if( _staticRectStyle == null )
		{
			_staticRectStyle = new GUIStyle();
		}
		
		// The one shared 1x1 texture is recolored and uploaded with Apply on each call, so GUI.Box
		// stretches a single solid color over the rect.
		_staticRectTexture.SetPixel( 0, 0, color );
		_staticRectTexture.Apply();
		
		_staticRectStyle.normal.background = _staticRectTexture;
		
		GUI.Box( position, GUIContent.none, _staticRectStyle );	
	}
}
