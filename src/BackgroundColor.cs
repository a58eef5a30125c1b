/*
 * Procedurally paints a square background texture and puts it on this object's renderer through a
 * newly created material. CreateTexture first fills every pixel in DrawOnTexture. Under the Mul
 * mix, each active entry of listBgParam gives a colour from Gradient, and these colours are
 * multiplied together starting from white. A second pass over the same list then paints the
 * pattern and vertical-gradient entries on top of that result. Gradient reads the texture size,
 * mask centre and angle scratch value from fields that CreateTexture and Gradient keep. The static
 * Instance points at the first component to wake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BackgroundColor : MonoBehaviour {
	private static BackgroundColor instance;

	public static BackgroundColor Instance { get { return instance; } }

	public Texture2D textureBumpMap;

	public bool DrawAtStart = true;

	public bool isTextureBumpMap = true;

	public BackgroundColorTextureSizeType texSize;

	public BackgroundColorMixType colorMix;

	public BackgroundColorParam[] listBgParam;

	/// <summary>
	/// Scratch value that Gradient writes for the sine, cosine and circle modes; it only holds
	/// meaning inside one call.
	/// </summary>
	private float angle;

	/// <summary>
	/// Gradient measures distances from this centre minus each entry's offset.
	/// </summary>
	private Vector2 maskCenter;

	private int texWidth;
	private int texHeight;

	// Function use to awake singleton object
	void Awake()
	{
		if (instance == null){
			instance = this;
		}else if (instance != this){
			// Destroy(this) removes only the duplicate component and leaves its GameObject in
			// place.
			Destroy(this);
		}	
	}

	void Start () {
		texWidth = TextureSize(texSize);
		texHeight = TextureSize(texSize);

		if (DrawAtStart) {
			CreateTexture ();
		}
	}

	/// <summary>
	/// The side length doubles with each enum step from 64; an enum value of 2 gives 64 * 4 = 256
	/// pixels.
	/// </summary>
	int TextureSize(BackgroundColorTextureSizeType ts){
		return 64 * (int)Mathf.Pow(2f, (float)ts);
	}
	
	public void CreateTexture () {
		if (listBgParam == null)
			return;

		// Gradient reads these fields and maskCenter during DrawOnTexture, so they must be set
		// before that call.
		texWidth = TextureSize(texSize);
		texHeight = TextureSize(texSize);

		maskCenter = new Vector2 (texWidth / 2, texWidth / 2);
		
		Texture2D texture = new Texture2D (texWidth, texHeight, TextureFormat.ARGB32, false);
		texture.mipMapBias = -0.5f;

		DrawOnTexture (texture);

		foreach (var p in listBgParam) {
			if(p.isActive){
				switch (p.funType) {
				case BackgroundColorFunType.Pattern_CircleRand:
					float maskPatternOffset = p.dis;
					byte[] maskPattern = new byte[]{3, 14, 15, 9, 26, 53, 5, 89, 79, 3, 23, 84, 6, 26, 43, 3, 83, 27, 9, 50, 28, 
							8, 41, 97, 1, 69, 39, 9, 37, 51, 0, 58, 20, 9, 74, 94, 4, 59, 23, 0, 78, 16, 4, 0, 62, 86, 20, 89, 
							9, 86, 28, 0, 34, 82, 5, 34, 21, 1};
					// maskThreshold, truncated, sets how many circles are drawn, up to half the
					// length of the table.
					for (int i = 0; i < (int)p.maskThreshold; i++) {
						if(maskPattern.Length/2 > i){
							// Each coordinate is a table entry scaled by dis and wrapped into the
							// width, so dis spreads the circles apart. offset.x is passed as the
							// radius and offset.y as the width of the soft edge.
							float x = maskPatternOffset * maskPattern[i] % texture.width;
							float y = maskPatternOffset * maskPattern[i+1] % texture.width;

							DrawCircleRand(texture, new Vector2(x, y), p.offset.x, p.offset.y, p.col0, false, false, p.intensity, p.randMin, p.randMax);
						}
					}

					break;
				case BackgroundColorFunType.Pattern_Texture:
					DrawRepeatTexture(texture, p.bgTexture, p.intensity, p.col0, p.randMin, p.randMax);
					break;
				case BackgroundColorFunType.GradientV:
					DrawGradient(texture, p.intensity, p.col0,p.col1, p.dis, p.maskThreshold);
					break;
				}
			}
		}

		// Apply uploads the SetPixel writes; without it the material would show the texture's
		// initial content.
		texture.Apply ();

		// The bumped shader is used only when a normal map is assigned and enabled; otherwise an
		// unlit shader shows the colours without lighting.
		if (textureBumpMap != null && isTextureBumpMap) {
			GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Mobile/Bumped Diffuse"));
			GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
			GetComponent<Renderer>().sharedMaterial.SetTexture("_BumpMap", textureBumpMap);
		} else {
			GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
			GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
		}
	}

	/// <summary>
	/// Blends vertically from col0 on the bottom row (y 0) to col1 on the top, with the rows
	/// shifted by a sine wave. sin_wave is the number of full periods across the width, so width
	/// 256 and sin_wave 2 give two periods; amp is the size of the shift in gradient units.
	/// Color.Lerp clamps, so values pushed past 0..1 saturate at col0 or col1. The result is laid
	/// over the existing pixel by intensity.
	/// </summary>
	void DrawGradient( Texture2D texture, float intensity, Color col0, Color col1, float amp, float sin_wave){
		if (texture == null)
			return;
		
		for (var x = 0; x < texture.width; x++) {
			for (var y = 0; y < texture.height; y++) {
				float gradientValue = (float)y / texture.height;
				gradientValue += amp * Mathf.Sin((Mathf.Deg2Rad * x) * sin_wave * 360f / texture.width);
				Color gradientColor = Color.Lerp(col0, col1, gradientValue);
				gradientColor = Color.Lerp(texture.GetPixel(x, y), gradientColor, intensity);
				texture.SetPixel(x, y, gradientColor);
			}
		}
	}

	/// <summary>
	/// Tiles texture2 only as many whole times as fit: a 256 width over a 100-pixel tile gives 2
	/// tiles and leaves the last 56 columns unpainted. Each tile pixel is tinted by col0 and laid
	/// over the existing pixel by its alpha times intensity. It is then pulled back toward the
	/// existing pixel by a random amount between r_min and r_max, which adds grain.
	/// </summary>
	void DrawRepeatTexture( Texture2D texture, Texture2D texture2, float intensity, Color col0, float r_min, float r_max){
		if (texture == null || texture2 == null)
			return;
		
		int x_mul = texture.width / texture2.width;
		int y_mul = texture.height / texture2.height;
		for (var x = 0; x < x_mul; x++) {
			for (var y = 0; y < y_mul; y++) {
				for (var i = 0; i < texture2.width; i++) {
					for (var j = 0; j < texture2.height; j++) {
						Color texColor = texture2.GetPixel(i, j) * col0;
						Color texLast = texture.GetPixel(i + x * texture2.width, j + y * texture2.height);
						Color texCol = Color.Lerp(texLast, texColor, texColor.a * intensity);
						texCol = Color.Lerp(texCol, texLast, Random.Range(r_min, r_max));
						texture.SetPixel(i + x * texture2.width, j + y * texture2.height, texCol);

					}
				}
			}
		}
		
	}

	void DrawCircle( Texture2D texture, Vector2 pos, float r, float d, Color col, bool invert, bool fill){
		
		for (var x = 0; x < texture.width; x++) {
			for (var y = 0; y < texture.height; y++) {
				Color col2 = texture.GetPixel(x, y);
				float a = Mathf.Atan2(pos.y - y, pos.x - x);
				float p = 1;
				float gx = pos.x + r * Mathf.Sin(a);
				float gy = pos.y + r * Mathf.Cos(a);
				if((int)gx == x || (int)gy == y)
					p = 0;
				if(Mathf.Abs(gy - y) < 2 ){
					
				}
				col2 = Color.Lerp(col, col2, p);
				texture.SetPixel(x, y, col2);
			}
		}
	}

	void DrawCircleTTH( Texture2D texture, Vector2 pos, float r, float d, Color col, bool invert, bool fill){

		for (var x = 0; x < texture.width; x++) {
			for (var y = 0; y < texture.height; y++) {
				Color col2 = texture.GetPixel(x, y);

				float a = Mathf.Atan2(pos.y - y, pos.x - x);
				float p = 1;
				float gx = pos.x + r * Mathf.Sin(a);
				float gy = pos.y + r * Mathf.Cos(a);
				if((int)gx == x || (int)gy == y)
					p = 0;
				if(Mathf.Abs(gy - y) < 2 ){

				}
				col2 = Color.Lerp(col, col2, p);
				texture.SetPixel(x, y, col2);

			}
		}
	}

	/// <summary>
	/// p is the share of the existing pixel that survives: 0 on the noisy ring of radius r, rising
	/// to 1 over d pixels on either side, or held at 0 inside the ring when fill is set. With r 20
	/// and d 5, a pixel 22 away with zero noise gets p 0.4, so it takes 60% of the circle colour.
	/// invert swaps the roles, and intensity then scales the whole change.
	/// </summary>
	void DrawCircleRand( Texture2D texture, Vector2 pos, float r, float d, Color col, bool invert, bool fill, float intensity, float rmin, float rmax){
		
		for (var x = 0; x < texture.width; x++) {
			for (var y = 0; y < texture.height; y++) {
				Color col2 = texture.GetPixel(x, y);
				Color lastColor = col2;
				float distance = Vector2.Distance(pos, new Vector2(x, y));
				float p = 1;
				float ra = distance + Random.Range( rmin, rmax);
				if(ra > r){
					p = Mathf.Clamp((ra - r) / d, 0, 1);
				}
				else{
					if(fill)
						p = 0;
					else
						p = Mathf.Clamp((r - ra) / d, 0, 1);
				}

				if(invert){
					col2 = Color.Lerp(col2, col, p);
				}else{
					col2 = Color.Lerp(col, col2, p);
				}

				col2 = Color.Lerp(lastColor, col2, intensity);
				texture.SetPixel(x, y, col2);
				
			}
		}
	}
	
	/// <summary>
	/// Only the Mul mix applies the gradients; any other colorMix leaves the texture white.
	/// </summary>
	void DrawOnTexture(Texture2D texture){		
		for (var x = 0; x < texture.width; x++) {
			for (var y = 0; y < texture.height; y++) {
				Color col = Color.white;

				switch (colorMix) {
				case BackgroundColorMixType.Mul:
					if(listBgParam != null){
						foreach (var p in listBgParam) {
							if(p.isActive){
								col *= Gradient(x, y, p, texture);	
							}
						}
					}
					break;
				}
				
				texture.SetPixel(x, y, col);
			}
		}
	}

	/// <summary>
	/// Each funType turns the pixel position into a percent. The colour is then col0 to col1 by
	/// that percent plus noise, clamped by Color.Lerp, and faded toward white by intensity; white
	/// is neutral for the multiply in DrawOnTexture. Types without a case here keep percent at 1
	/// and lean to col1, apart from the noise.
	/// </summary>
	Color Gradient(int x, int y, BackgroundColorParam p, Texture2D texture){
		if (p == null) return Color.white;

		// The clamp writes back into the shared entry, so later passes also see an intensity
		// within 0..1.
		p.intensity = Mathf.Clamp(p.intensity, 0, 1);	
		Vector2 origin = maskCenter - p.offset;
		Color col;
		float distance = Vector2.Distance (origin, new Vector2 (x, y));
		float percent = 1;
		float g = 0;
		switch (p.funType) {
		case BackgroundColorFunType.Line:
			// Falls off linearly with distance as a fraction of the width: with dis 1 and
			// maskThreshold 2, a pixel half a width away gives (1 - 0.5) * 2 = 1.
			percent = (p.dis - (distance / texWidth)) * p.maskThreshold;
			break;
		case BackgroundColorFunType.SinX:
			// maskThreshold sets the number of periods across the width; subtracting a sine at dis
			// times that frequency makes interference bands.
			angle = 360 * p.maskThreshold * (x +  p.offset.x) / texWidth;
			percent = Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * angle));
			percent -= Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * angle * p.dis));
			break;
		case BackgroundColorFunType.SinY:
			angle = 360 * p.maskThreshold * (y + p.offset.y) / texHeight;
			percent = Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * angle));
			percent -= Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * angle * p.dis));

			break;
		case BackgroundColorFunType.SinY_SinX:
			angle = 360 * p.maskThreshold * (y + p.offset.y) / texHeight;
			// Works like SinY, but the subtracted wave runs horizontally with dis periods across
			// the width, giving a grid of peaks.
			g = 360 * p.dis * (x + p.offset.x) / texWidth;
			percent = Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * angle));
			percent -= Mathf.Abs(Mathf.Sin(Mathf.Deg2Rad * g));
			
			break;
		case BackgroundColorFunType.Cos:
			// Makes rings around the origin, maskThreshold of them per texture width; dis shifts
			// their phase.
			angle = 360 * p.maskThreshold * (p.dis - (distance / texWidth));
			percent = Mathf.Cos(Mathf.Deg2Rad*angle);
			break;
		case BackgroundColorFunType.Sin:
			angle = 360 * p.maskThreshold * (p.dis - (distance/texWidth));
			percent = Mathf.Sin(Mathf.Deg2Rad*angle);
			break;
		case BackgroundColorFunType.Abs_Cos:
			angle = 360 * p.maskThreshold * (p.dis - (distance/texWidth));
			percent = Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad*angle));
			break;
		case BackgroundColorFunType.Pattern_Circle:
			// Makes a soft ring of radius dis around a noisy distance; percent reaches 1 at
			// maskThreshold pixels from the ring.
			float rand = distance + Random.Range(p.randMin, p.randMax);
			if(rand > p.dis){
				angle = 360 * (1 - (rand/texWidth));
				percent = Mathf.Clamp((rand - p.dis) / p.maskThreshold, 0, 1);
			}
			else{
				percent = Mathf.Clamp((p.dis - rand) / p.maskThreshold, 0, 1);
			}
			break;

		case BackgroundColorFunType.Pattern_Sun:
			// Takes the angle around the origin in degrees, measured from +y. Rays repeat every
			// maskThreshold degrees and are dis degrees wide, fading from 1 to 0.5 across each
			// ray. With maskThreshold 30 and dis 10, 35 degrees lies 5 into a ray and gives 0.75;
			// between rays percent is 0.
			float rt = Mathf.Atan2((x - origin.x), (y - origin.y)) * Mathf.Rad2Deg;
			float m = 1 - (0.5f*((Mathf.Abs(rt) % p.maskThreshold) / p.dis));
			percent = (Mathf.Abs(rt) % p.maskThreshold) <= p.dis ? m : 0;
			break;
		default:
			break;
		}

		col = Color.Lerp (p.col0, p.col1, percent + Random.Range(p.randMin, p.randMax));
		col = Color.Lerp (Color.white, col, p.intensity);

		return col;
	}
}
