using UnityEngine;

/// <summary>
/// Each frame adds timeScale/deltaTime; every updateInterval seconds it shows the average, colored
/// red below 10, yellow below 30, green otherwise.
/// </summary>
public class S_FPSCounter : MonoBehaviour {

	public 	float 	updateInterval = 0.5F;

	private float 	accum   = 0; // FPS accumulated over the interval
	private int 	frames  = 0; // Frames drawn over the interval
	private float 	timeleft; // Left time for current interval
	private string 	text; // Displayed text.
	private GUIStyle textStyle;

	void Awake() {
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start () {
		timeleft = updateInterval;
	}

	// Update is called once per frame
	void Update () {
		if(Time.timeScale == 0) return;
		timeleft -= Time.deltaTime;
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 ) {
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			
			text = string.Format( "{0:F2} FPS", fps );
			if(fps < 10f) {
				textStyle.normal.textColor = Color.red;
			}else if(fps < 30f) {
				textStyle.normal.textColor = Color.yellow;
			}else {
				textStyle.normal.textColor = Color.green;
			}
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}

	}
	
	void OnGUI() {
		if(textStyle == null) {
			textStyle = new GUIStyle(GUI.skin.label);
			textStyle.fontSize = 24;
			textStyle.fontStyle = FontStyle.Bold;
			textStyle.alignment = TextAnchor.UpperRight;
		}
		
		Rect l_rect = new Rect(Screen.width - 150f, 0, 150, 50);
		GUI.Label(l_rect, text, textStyle);
	}
}
