/*
 * Runs an endless scrolling game. Four cliff segments slide toward the camera each frame. When one
 * enters this object's trigger, it is pushed 73 units ahead and its fifteen containers are
 * refilled from pools of pre-cloned fruit, clouds, rocks, boards and trees; the other colliders
 * that reach the trigger go back to their pools. Start finds scene objects, migrates or reads
 * PlayerPrefs and clones the pools, then loops while not paused, raising scroll speed and
 * Time.timeScale every five game seconds. Update eases the pivot, player height and camera toward
 * targets that Move sets. GameOver, ScreenGet, Reset and the fade coroutines sequence the menus
 * between runs, sharing static state such as pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]


public class GameControl : MonoBehaviour 

{
//
//   ### GLOBALS #####
//

	[System.NonSerialized] public  static bool pause   		= true ;
	[System.NonSerialized] public  static ConnectScript db;

	/// <summary>
	/// This object's transform; OnTriggerEnter looks up avatar children under it by name.
	/// </summary>
	private Transform   tr ;
	/// <summary>
	/// Directional light under the Cam3D object; ColorFade tints it together with the fog colour.
	/// </summary>
	private Light   li ;

	/// <summary>
	/// Base Time.timeScale for the run. StartFrom sets 1, 1.48, 1.99 or 3.0, the Start loop adds
	/// 0.03 every five game seconds, and GameOver puts it back to 1.
	/// </summary>
	[System.NonSerialized] public  static float tScale 		= 1;
	/// <summary>
	/// Boosted time scale used instead of tScale while isAccelerating; Accelerate sets it to tScale
	/// + 3 and eases it back down.
	/// </summary>
	[System.NonSerialized] public  static float tScale2 	= 1;
	[System.NonSerialized] public  static LocaleSet lib 	= new LocaleSet();
	/// <summary>
	/// Set to 10 in Start when the device default orientation code is 2 or 3, otherwise kept at 5;
	/// this class does not read it.
	/// </summary>
	[System.NonSerialized] public  static int   sense 		= 5;


	/// <summary>
	/// Index 0 receives a Burst message at a pickup's position, and index 1 at the position where
	/// the run ends.
	/// </summary>
	public Transform[] effects;
	/// <summary>
	/// Index 0 plays on every pickup, 1 on the crash and 2 on a move step that changed a target.
	/// </summary>
	public AudioClip[] sounds;

	[System.NonSerialized] public  static AudioSource source;
	private Transform cam3D;
	[System.NonSerialized] public  static AudioListener ears;
	
	private Transform camSKY;
	
	private Transform sky;
	private Transform pivot ;
	
	/// <summary>
	/// Player transform found by the Player tag; its parent is the pivot whose roll Move and Update
	/// control.
	/// </summary>
	[System.NonSerialized] public static Transform kiwi;
	[System.NonSerialized] public static KiwiScript kiwiScript;
	/// <summary>
	/// Target local height of the player; Move keeps it between 32 and 34 while not flying, and
	/// Update eases the player toward it.
	/// </summary>
	[System.NonSerialized] public static  float posyKiwi 		= 32 ;
	
	/// <summary>
	/// Full-screen overlay on the Cam2D object; FadeOut takes its alpha from 1 to 0 and FadeIn from
	/// 0 to 1.
	/// </summary>
	private GUITexture fader;
	
	
	// Cliffs
	//
	
	private Transform[]   cliffs	= new Transform[4];

	/// <summary>
	/// Child slots container0 up to container14 under each cliff; each refill gives every slot at
	/// most one pooled object.
	/// </summary>
	private const int	   containers	= 15;
	/// <summary>
	/// Containers of cliff1 to cliff4 in name order; OnTriggerEnter picks one array by the name of
	/// the cliff that entered.
	/// </summary>
	private Transform[]  cliff1		= new Transform[containers];
	private Transform[]  cliff2		= new Transform[containers];
	private Transform[]  cliff3		= new Transform[containers];
	private Transform[]  cliff4		= new Transform[containers];
	
	
	// OBSTACLES / FRUIT
	//
	
	public  Transform[]  fruit;
	/// <summary>
	/// Single special pickups for codes 12 to 14; they are not pooled, so each placement moves the
	/// same object.
	/// </summary>
	public  Transform 	 fruitblue;
	public  Transform 	 fruitpurple;
	public  Transform 	 fruitgreen;

	/// <summary>
	/// Cliff passes since the last blue special. A count of 8 places the purple one, 16 the green
	/// one, and 24 the blue one, after which it restarts at 0.
	/// </summary>
	[System.NonSerialized] public static int 	 countspecial;

	/// <summary>
	/// Each pool array gets its other slots filled in Start by cloning element 0, so only the first
	/// entry and the array length must be set in the inspector.
	/// </summary>
	public  Transform[]  cloud1;
	public  Transform[]  cloud2;
	public  Transform[]  cloud3;

	public  Transform[]  rock1;
	public  Transform[]  rock2;

	public  Transform[]  board1;
	public  Transform[]  board2;
	public  Transform[]  board3;

	public  Transform[]  tree1;
	public  Transform[]  tree2;
	public  Transform[]  tree3;

	public  Transform[]  ammo;

	/// <summary>
	/// Next slot to hand out in each pool; it wraps to 0 after the last slot, so objects are reused
	/// round-robin.
	/// </summary>
	private int fruit_ndx 	= 0;
	private int cloud1_ndx 	= 0;
	private int cloud2_ndx  = 0;
	private int cloud3_ndx  = 0;
	private int rock1_ndx 	= 0;
	private int rock2_ndx 	= 0;
	private int board1_ndx 	= 0;
	private int board2_ndx 	= 0;
	private int board3_ndx 	= 0;
	private int tree1_ndx 	= 0;
	private int tree2_ndx 	= 0;
	private int tree3_ndx 	= 0;
	private int ammo_ndx 	= 0;

	/// <summary>
	/// How many objects of each pool are parked under this object rather than on a cliff. Placement
	/// decrements it and the return branch of OnTriggerEnter increments it.
	/// </summary>
	[System.NonSerialized] public static int fruit_avail = 0;
	private int cloud1_avail 	= 0;
	private int cloud2_avail 	= 0;
	private int cloud3_avail 	= 0;
	private int rock1_avail  	= 0;
	private int rock2_avail  	= 0;
	private int board1_avail 	= 0;
	private int board2_avail 	= 0;
	private int board3_avail 	= 0;
	private int tree1_avail  	= 0;
	private int tree2_avail  	= 0;
	private int tree3_avail  	= 0;

	/// <summary>
	/// True while Accelerate runs; Update then scrolls by mov2 and the Start loop applies tScale2.
	/// </summary>
	[System.NonSerialized] public static bool isAccelerating 	= false;
	
	/// <summary>
	/// Distance each cliff moves toward the camera per frame, set by StartFrom and raised by 0.005
	/// every five game seconds.
	/// </summary>
	[System.NonSerialized] public static float mov;
	[System.NonSerialized] public static float mov2;
	/// <summary>
	/// Message text for screen 1; Start and GameOver fill it from LocaleSet.dir just before opening
	/// that screen.
	/// </summary>
	[System.NonSerialized] public static string output;
	[System.NonSerialized] public static string status;

	/// <summary>
	/// Mirrors the PlayerPrefs key fruit; CollectFruit adds one per pickup and GameOver writes it
	/// back when no record was set.
	/// </summary>
	[System.NonSerialized] public static int accumulated_fruit 	= 0;
	
    // PreferenceControl      
    
    private int version 			= 50 ;
	/// <summary>
	/// Runs ended since launch; it is never stored, so GameOver pairs it with the persisted tip
	/// stage.
	/// </summary>
	[System.NonSerialized] public static int plays 		 			= 0;

	/// <summary>
	/// Prefabs indexed by the numbers passed to ScreenGet; only the latest instance is kept, in
	/// screen_new.
	/// </summary>
	public Transform[] Screens;
	[System.NonSerialized] public static int screen_save 		= 0;
	private Transform screen_new;
	[System.NonSerialized] public static int screen_ndx 		= 0;

	private float scroll;
	private Vector3 pos;
	private Quaternion lookie;
	private float rotzPivot;
	private Vector3 moveCam3D = new Vector3(0, 15, -23);
	/// <summary>
	/// Cleared by Move when a clamp rejects the step, so the move sound plays only for steps that
	/// changed a target.
	/// </summary>
	private bool moveSound;
	



//
//   ### Methods #####
//

	
	public virtual IEnumerator Start() {
	  	Application.targetFrameRate = 60 ;
		db = (ConnectScript)GetComponent(typeof(ConnectScript));
		ScreenType st = new ScreenType();
		int orient = st.GetDeviceDefaultOrientation();
		// The orientation codes come from ScreenType; only codes 2 and 3 change sense.
		if (orient==2 || orient==3) sense = 10;
		
		tr    = transform;
		source = audio;
		  
		cam3D  = GameObject.FindGameObjectWithTag("Cam3D").transform;
		li    = cam3D.FindChild("Directional light").light;
		
		// The inset equals the screen size, offset by half of it, so the overlay covers the whole
		// screen at any resolution. It starts black for the first FadeOut.
		fader    = GameObject.FindGameObjectWithTag("Cam2D").guiTexture;
		Rect temp = fader.pixelInset;
		temp.width  = Screen.width;
		temp.height = Screen.height;
		temp.x = 0-Screen.width*0.50f;
		temp.y = 0-Screen.height*0.50f;
		fader.pixelInset = temp;
		fader.color = Color.black;
		 
		ears  = (AudioListener)cam3D.GetComponent(typeof(AudioListener));

		camSKY  = GameObject.FindGameObjectWithTag("CamSKY").transform;
		sky     = camSKY.FindChild("sky");
		 
		kiwi  = GameObject.FindGameObjectWithTag("Player").transform;
		kiwiScript = (KiwiScript)kiwi.GetComponent(typeof(KiwiScript));

		pivot = kiwi.parent ;

		// Keeps triggers and SavePrefs' server sync off during setup; the main loop below also
		// runs only while this collider is enabled.
		collider.enabled  = false;
		
			
        bool hadUpdated = false ;
		// A missing or older stored version wipes PlayerPrefs through ResetData before any value
		// is read, so the reads below see its defaults.
		if (!PlayerPrefs.HasKey("version") || PlayerPrefs.GetInt("version")<version)   {                   // Version In Game  
		  ResetData();
		  hadUpdated = true ;     	
        }
			
	    accumulated_fruit = PlayerPrefs.GetInt("fruit") ;
	    
	    // The stored sound value is used directly as the listener volume, so 1 is full and 0 is
	    // silent.
	    AudioListener.volume  = PlayerPrefs.GetInt("sound");
	    if (PlayerPrefs.GetInt("music")>0) source.Play();
        string tlang = PlayerPrefs.GetString("locale");
        // XX or any other unknown code leaves LocaleSet unchanged until a language is chosen.
        if (tlang=="EN") LocaleSet.toEN();   else if (tlang=="DA")  LocaleSet.toDA();   else if (tlang=="FR") LocaleSet.toFR(); 
        else if (tlang=="ES") LocaleSet.toES();   else if (tlang=="DE")  LocaleSet.toDE();   else if (tlang=="KL") LocaleSet.toKL(); 

		// Needs children named cliff1 to cliff4, each with containers named container0 up to
		// containers - 1.
		for (int idx=0; idx<4; idx++) {
			cliffs[idx]  = transform.FindChild("cliff"+(idx+1));
		}
		for (int idx=0; idx<containers; idx++) {
			cliff1[idx]  = cliffs[0].FindChild("container"+idx);
		}
		for (int idx=0; idx<containers; idx++) {
			cliff2[idx]  = cliffs[1].FindChild("container"+idx);
		}
		for (int idx=0; idx<containers; idx++) {
			cliff3[idx]  = cliffs[2].FindChild("container"+idx);
		}
		for (int idx=0; idx<containers; idx++) {
			cliff4[idx]  = cliffs[3].FindChild("container"+idx);
		}

		// Setting the radius on element 0 before the clone loops lets every clone inherit it; the
		// loops need element 0 of each pool assigned.
		if (PlayerPrefs.HasKey("iMagnet"))  ((SphereCollider)fruit[0].GetComponent(typeof(SphereCollider))).radius=6;
		for (int idx=1; idx<fruit.Length; idx++) {
			fruit[idx]  = (Transform)Instantiate(fruit[0]);
		};
	
		for (int idx=1; idx<cloud1.Length; idx++) {
			cloud1[idx]  = (Transform)Instantiate(cloud1[0]);
		};
		for (int idx=1; idx<cloud2.Length; idx++) {
			cloud2[idx]  = (Transform)Instantiate(cloud2[0]);
		};
		for (int idx=1; idx<cloud3.Length; idx++) {
			cloud3[idx]  = (Transform)Instantiate(cloud3[0]);
		};
		for (int idx=1; idx<rock1.Length; idx++) {
			rock1[idx]  = (Transform)Instantiate(rock1[0]);
		};
		for (int idx=1; idx<rock2.Length; idx++) {
			rock2[idx]  = (Transform)Instantiate(rock2[0]);
		};
		for (int idx=1; idx<board1.Length; idx++) {
			board1[idx]  = (Transform)Instantiate(board1[0]);
		};
		for (int idx=1; idx<board2.Length; idx++) {
			board2[idx]  = (Transform)Instantiate(board2[0]);
		};
		for (int idx=1; idx<board3.Length; idx++) {
			board3[idx]  = (Transform)Instantiate(board3[0]);
		};
		for (int idx=1; idx<tree1.Length; idx++) {
			tree1[idx]  = (Transform)Instantiate(tree1[0]);
		};
		for (int idx=1; idx<tree2.Length; idx++) {
			tree2[idx]  = (Transform)Instantiate(tree2[0]);
		};
		for (int idx=1; idx<tree3.Length; idx++) {
			tree3[idx]  = (Transform)Instantiate(tree3[0]);
		};
		for (int idx=1; idx<ammo.Length; idx++) {
			ammo[idx]  = (Transform)Instantiate(ammo[0]);
		};

		// Reset parks the pools at once, but its player slide waits while pause is true, which it
		// still is from its initial value.
		StartCoroutine(Reset());
		StartCoroutine(FadeOut());
		yield return typeof(WaitForEndOfFrame);
		
		// Re-enabled one frame later, once Reset has parked every pooled object.
		collider.enabled  = true;
		// ResetData stores XX when the system language is none of the six supported, and the loop
		// below holds Start until another code is stored.
		if (PlayerPrefs.GetString("locale")=="XX") StartCoroutine( ScreenGet(8)); // select language if not defined yet
		while (PlayerPrefs.GetString("locale")=="XX") {
			yield return typeof(WaitForEndOfFrame);
		}
		
		// After a version wipe, the notice text is shown first on screen 1; either way,
		// screen_save becomes 2.
		if (hadUpdated) {
		  screen_save = 2;
		  output 	  = LocaleSet.dir["notice"];
		  StartCoroutine(ScreenGet(1));	
		} else {
		  screen_save = 2;
		  StartCoroutine(ScreenGet(2));	
		}
		yield return typeof(WaitForEndOfFrame);
		
		// Difficulty loop: after 12 ticks, a minute of game time, tScale is 0.36 higher and mov
		// 0.06 higher. WaitForSeconds counts scaled time, so the ticks come faster in real time as
		// tScale grows.
		while (collider.enabled) {

			while (pause) yield return typeof(WaitForEndOfFrame);
		  	mov 	+= 0.005f ;
		  	tScale  += 0.03f ;

		  
		  	// Reapplied on every tick, so during a boost tScale2 stays in force.
		  	if (isAccelerating) Time.timeScale = tScale2;
		  	else  			   	Time.timeScale = tScale;
		  
			yield return new WaitForSeconds(5);
		}
	
	}
	
	
	
	/// <summary>
	/// Wipes PlayerPrefs except the locale, the uid and the value stored under the key named by
	/// that uid, then writes defaults and resets music, sound and the friend list. Start calls it
	/// before any prefs are read.
	/// </summary>
	public virtual void ResetData() {
	    
	    string uid ;
	    uid = null;
	    string uuid ;
	    uuid  = null;
		string locale ;
		locale = null;
	    if (PlayerPrefs.HasKey("locale")) locale = PlayerPrefs.GetString("locale");
	    if (PlayerPrefs.HasKey("uid")) {
	    	uid  = PlayerPrefs.GetString("uid");
			if (PlayerPrefs.HasKey(uid)) uuid  = PlayerPrefs.GetString(uid);
 	    }
		
	    // Everything else, including the unlock keys i50, i100, i200, iMagnet and the tip stage,
	    // is lost here.
	    PlayerPrefs.DeleteAll();

		
	    PlayerPrefs.SetInt("version", version);  
	    // The editor starts with 2000 fruit, builds with 0.
	    if (Application.isEditor) PlayerPrefs.SetInt("fruit", 2000);
		else                      PlayerPrefs.SetInt("fruit", 0);  
		
	    PlayerPrefs.SetInt("paces", 0);

		
		
	    PlayerPrefs.SetInt("music", 1);
	    PlayerPrefs.SetInt("sound", 1);
	    
		// A kept locale wins; otherwise the system language maps to one of six codes, and any
		// other language gets XX, which makes Start show screen 8.
		if (!String.IsNullOrEmpty(locale)) {
			PlayerPrefs.SetString("locale", locale);
		}  else {
			string tlang = Application.systemLanguage.ToString();
			if (tlang=="English") PlayerPrefs.SetString("locale", "EN");   	else if (tlang=="Danish")  PlayerPrefs.SetString("locale", "DA");   	else if (tlang=="German")  PlayerPrefs.SetString("locale", "DE");   	
			else if (tlang=="French")  PlayerPrefs.SetString("locale", "FR");   	else if (tlang=="Spanish")  PlayerPrefs.SetString("locale", "ES");   else if (tlang=="Greenlandic")  PlayerPrefs.SetString("locale", "KL");   	
			else PlayerPrefs.SetString("locale", "XX");
		}  
		
		if (!String.IsNullOrEmpty(uuid)) {
			PlayerPrefs.SetString(uid, uuid);
		} 
		 
	    PlayerPrefs.Save();
		
		// Refreshes the static total so the new default is used at once.
		accumulated_fruit  = PlayerPrefs.GetInt("fruit") ;
		
	    ConnectScript.fbuids.Clear();

		// DisableMagnet waits one frame, so when this runs from Start it also covers the fruit
		// clones created later in the same Start call.
		StartCoroutine(DisableMagnet());
	    AudioListener.volume  = 1;
		source.Play();
	}
	

	
	/// <summary>
	/// Forces the overlay opaque, then lowers alpha linearly to 0 and hides the overlay. Because t
	/// grows by 2 × deltaTime per frame, this takes about half a second of scaled time, and it
	/// stalls while timeScale is 0.
	/// </summary>
	public virtual IEnumerator FadeOut() {
		fader.enabled  = true;
		Color tempCol;
		tempCol = fader.color;
		tempCol.a = 1;
		fader.color = tempCol;
		float t = 0;
		int step = 2;
		
		while (t<1.0f) {
			t += step * Time.deltaTime;
			float lp;
			lp  = Mathf.Lerp(1f, 0f, t);
			Color newCol;
			newCol = fader.color;
			newCol.a  = lp;
			fader.color  = newCol;
			yield return null;
		}
		fader.enabled  = false;
	}
	

	/// <summary>
	/// Raises alpha from 0 to 1 in the same half second but leaves the overlay enabled and opaque;
	/// a later FadeOut reveals the scene again, as GameOver does.
	/// </summary>
	public virtual IEnumerator FadeIn() {
		fader.enabled  = true;
		Color tempCol;
		tempCol = fader.color;
		tempCol.a = 0;
		fader.color = tempCol;
		float t = 0;
		int step = 2;
		
		while (t<1.0f) {
			t += step * Time.deltaTime;
			float lp;
			lp  = Mathf.Lerp(0f, 1f, t);
			Color newCol;
			newCol = fader.color;
			newCol.a  = lp;
			fader.color  = newCol;
			yield return null;
		}
	}
	
	

	/// <summary>
	/// Stores one value under key v: strings with SetString, and anything else through an unboxing
	/// cast to int, which throws for any value but a boxed int. The value is also sent as text
	/// through db.UpdateUser, but only once setup has enabled the collider and a uid is stored.
	/// </summary>
	public virtual void SavePrefs(string v, object p) {
		if (p.GetType()==typeof(string)) {
			PlayerPrefs.SetString(v, (string)p);
		} else {
			PlayerPrefs.SetInt(v, (int)p);
		}
		PlayerPrefs.Save();
		if (GetComponent<Collider>().enabled && PlayerPrefs.HasKey("uid")) {
			db.StartCoroutine( db.UpdateUser(v,p.ToString()) );
		}
	}

 


	
	/// <summary>
	/// Pauses the run and sets timeScale to 1 so the screen animations run at normal speed. It
	/// plays scr_off on the current screen and destroys it about 0.4 s later, and only then
	/// instantiates Screens[p]. The first call has nothing to remove and instantiates at once,
	/// while screen_ndx names the new screen from the start.
	/// </summary>
	public virtual IEnumerator ScreenGet(int p) {
		screen_ndx  = p ;
		pause  = true;
		Time.timeScale  = 1;
		if (screen_new) {
			screen_new.animation.clip  = screen_new.animation.GetClip("scr_off") ;
			yield return new WaitForSeconds(0.2f);
			screen_new.animation.Play();
			yield return new WaitForSeconds(0.2f);
			Destroy(screen_new.gameObject);
		}
		screen_new  = (Transform)Instantiate(Screens[p]);

	}

	
	
	/// <summary>
	/// Greedy word wrap to lines of at most l characters. Words split on single spaces join the
	/// current line p while the result fits, otherwise p is flushed with a newline. For "aa bb cc"
	/// and l = 5 the result is "aa\nbb cc". Every join, including the first, puts a space before
	/// the word, and the final Substring(1) drops that space; when the first word alone exceeds l,
	/// it drops a leading newline instead.
	/// </summary>
	public static string FormatString(string t, int l) {
		string[] tokens = t.Split(' ');
		string s = string.Empty;
		string p = string.Empty;
		foreach (string i in tokens) {
			string q;
			q  = p + " " + i ;
			if (q.Length > l) { 
				s += p + "\n";
				p  = i;
		    } else  p  = q;
		}
		s += p;
		return s.Substring(1, s.Length - 1);
	}
	
	
	/// <summary>
	/// Each frame drifts the sky. While not paused, it eases the pivot roll and player height
	/// toward Move's targets, raises the camera with a flying player or lowers it back to 15, aims
	/// it ahead of the player and slides every cliff toward the camera. Escape is checked even
	/// while paused.
	/// </summary>
	public virtual void Update() {
		// Drift Sky
		scroll  += 0.0005f;
		sky.renderer.material.SetTextureOffset ("_MainTex", new Vector2(scroll, 0));
		
		if (!pause) {
			Vector3 tempv = pivot.eulerAngles;
			// A factor of 8 × deltaTime closes about 13 percent of the gap per frame at 60 fps and
			// timeScale 1, and more at higher time scales.
			tempv.z = Mathf.LerpAngle(pivot.eulerAngles.z, rotzPivot, 8*Time.deltaTime);
			pivot.eulerAngles = tempv;
		
			Vector3 temp = kiwi.localPosition;
			temp.y = Mathf.Lerp(kiwi.localPosition.y, posyKiwi, 8*Time.deltaTime);
			kiwi.localPosition = temp;
	
			if (KiwiScript.flying) {
				Vector3 ttemp = cam3D.position;
				ttemp.y = Mathf.Lerp(cam3D.position.y, kiwi.position.y+5, Time.deltaTime);
				cam3D.position = ttemp;
		
			} else if (cam3D.position.y>15.1f) {
				Vector3 ttemp = cam3D.position;
				ttemp.y = Mathf.Lerp(cam3D.position.y, 15, Time.deltaTime);
				cam3D.position = ttemp;
				
		  }
		  
		
			pos  = kiwi.position ;
			// The look target is 9 units ahead of the player in z; Slerp turns the camera toward
			// it gradually.
			pos.z  = pos.z +9 ;
			cam3D.rotation = Quaternion.Slerp(cam3D.rotation, Quaternion.LookRotation(pos-cam3D.position), 2*Time.deltaTime);
			
			// Per-frame steps, not scaled by deltaTime: at 60 fps with mov 0.2, a cliff moves 12
			// units a second until OnTriggerEnter pushes it 73 units forward.
			if (isAccelerating) {
				for (int idx=0; idx<cliffs.Length;  idx++) {
					Vector3 ttemp = cliffs[idx].position;
					ttemp.z = cliffs[idx].position.z - mov2;
					cliffs[idx].position = ttemp;
				}
			}  else  {
				for (int idx=0; idx<cliffs.Length;  idx++) {
					Vector3 ttemp = cliffs[idx].position;
					ttemp.z = cliffs[idx].position.z - mov;
					cliffs[idx].position = ttemp;
				}
			}

		}



		if (Input.GetKeyDown(KeyCode.Escape)) {
		  // The current screen number is kept before screen 10 opens over it.
		  screen_save = screen_ndx;
		  StartCoroutine(ScreenGet(10));
		  
		}
		
	}
	
	
	/// <summary>
	/// Handles one step. R and L roll the pivot target by 8 degrees; U raises and D lowers the
	/// height target by 2, each with its own animation and the move sound. The else-if clamps keep
	/// the roll in -8..8 and, when not flying, the height in 32..34, and a clamped step loses its
	/// animation and sound. Example: at height 34, U gives 36, which is clamped back to 34
	/// silently. Any other string changes nothing but clip.
	/// </summary>
	public virtual IEnumerator Move(string p) {
		clip  = "Take 001";
		if (p=="R") {
			rotzPivot-=8;
			clip  = "pitch_r";
		}
		else if (p=="L") {
			rotzPivot+=8;
			clip  = "pitch_l";
		}
		else if (p=="U") {
			if (!KiwiScript.flying) {
				posyKiwi+=2;
				clip  = "pitch_u";
			}
		}
		else if (p=="D") {
			// D while flying ends the flight, waits a frame, then puts the height target at 32
			// instead of stepping by 2.
			if (KiwiScript.flying) {
				KiwiScript.flying  = false;
				yield return typeof(WaitForEndOfFrame);
				posyKiwi  = 32;
			}
			else posyKiwi-=2 ;   // up + down lenient between fly and non fly
			clip  = "pitch_d";
		}
			moveSound = true;
			if (rotzPivot>8) {
			  rotzPivot = 8;  moveSound = false; clip = "Take 001";
			}  
			else if (rotzPivot<-8)   {
			  rotzPivot = -8; moveSound = false; clip = "Take 001";
			} 
			else if (posyKiwi>34 && !KiwiScript.flying)  {
			  posyKiwi = 34;  moveSound = false; clip = "Take 001";
			}
			else if (posyKiwi<32 && !KiwiScript.flying)  {
			  posyKiwi = 32;  moveSound = false; clip = "Take 001";
			}
			
			
			// Take 001 means no animation, so only steps that moved a target play a pitch clip,
			// which then blends back into travel.
			if (clip!="Take 001")   {
			  kiwi.animation.PlayQueued(clip, QueueMode.PlayNow);
			  kiwi.animation.CrossFade("travel",.6f);
			}
			if (moveSound) source.PlayOneShot(sounds[2]);
			
 
		  
	}
	
	

	string clip ;
	/// <summary>
	/// Awake fills this with 0,1,2,3,4,5,9,10,11. Random indexes 0..1 give fruit or cloud1, and
	/// indexes 1..7 give one of 1,2,3,4,5,9,10.
	/// </summary>
	int[] extras = new int[9];
	
	/// <summary>
	/// Cliff passes in the current run, starting from StartFrom's value. GameOver compares it with
	/// the stored paces, and OnTriggerEnter uses it to pick the friends row.
	/// </summary>
	[System.NonSerialized] public static int accumulated_paces = 0;
	
	/// <summary>
	/// Fills the lookup tables before Start runs and before any trigger can fire.
	/// </summary>
	public virtual void Awake() 

	{
	    extras[0] = 0 ; extras[1] = 1 ; extras[2] = 2 ; extras[3] = 3 ; extras[4] = 4 ; extras[5] = 5 ; extras[6] = 9 ; extras[7] = 10 ; extras[8] = 11 ; 
	    ran[0] = 0 ; ran[1] = 1 ; ran[2] = 2 ; ran[3] = 3 ; ran[4] = 4 ; ran[5] = 5 ; 
	    
	}
	
	/// <summary>
	/// Avatar names for the next cliff; when no new row is loaded, it keeps the previous contents.
	/// </summary>
	UnityScript.Lang.Array avatars = new UnityScript.Lang.Array();
	/// <summary>
	/// Permutation of container indexes 0..5 for avatar placement, reshuffled whenever a new row is
	/// loaded.
	/// </summary>
	int[] ran = new int[6];
	
	
	/// <summary>
	/// A collider whose name starts with cliff counts a pace and builds a list of object codes; it
	/// may place friend avatars, fills its containers from the pools and moves 73 units forward.
	/// Any other collider is reparented here, moved 10 units back, and its pool's free count goes
	/// up. Codes: 0 fruit, 1..3 clouds, 4..5 rocks, 6..8 boards, 9..11 trees, 12..14 the specials.
	/// </summary>
	public virtual void OnTriggerEnter(Collider co) {
		if (co.name.IndexOf("cliff") ==  0) {
			accumulated_paces++;
			countspecial ++;
			
			int idx;
			int jdx;
			  
			// RANDOM
			int[] p1 = new int[3]; 
			// In paces 0..25, 50..75, 100..125 and 200..225, the first code is fruit or a cloud
			// (0..3); elsewhere it can also be a rock, board1 or board2 (0..7). The integer Range
			// excludes its upper bound.
			if (accumulated_paces<26 || (accumulated_paces>49 && accumulated_paces<76) || (accumulated_paces>99 && accumulated_paces<126)  || (accumulated_paces>199 && accumulated_paces<226)) {
				p1[0] = UnityEngine.Random.Range(0,4);
			}  else {
				p1[0] = UnityEngine.Random.Range(0,8); // no special
			}
			// The second code is always a rock, board or tree (4..11); the third is anything from
			// 0..11.
			p1[1] = UnityEngine.Random.Range(4,12);
			p1[2] = UnityEngine.Random.Range(0,12);
			// Swaps each position with a random one at or after it, so the guaranteed obstacle can
			// land in any of the first three containers.
			for (idx = 0; idx != 3; ++idx) Swap(p1,idx, UnityEngine.Random.Range(idx, 3));
			// A special overwrites one random entry of the first triple: purple (14) on the 8th
			// pass, green (13) on the 16th and blue (12) on the 24th, which also restarts the
			// count.
			if (countspecial>=24) {    // 2 per 50
				countspecial = 0;
				p1[UnityEngine.Random.Range(0,3)] = 12;
			} else if (countspecial==16)	{   // 1 per 50
				p1[UnityEngine.Random.Range(0,3)] = 13;
			} else if (countspecial==8) { // 1 per 50
				p1[UnityEngine.Random.Range(0,3)] = 14;
			}	
			
			// Containers 3..5 get a second triple built the same way, but never a special.
			int[] p2 = new int[3];
			if (accumulated_paces<26 || (accumulated_paces>49 && accumulated_paces<76) || (accumulated_paces>99 && accumulated_paces<126)  || (accumulated_paces>199 && accumulated_paces<226)) {
				p2[0] = UnityEngine.Random.Range(0,4);
			}  else {
				p2[0] = UnityEngine.Random.Range(0,8); // no special
			}
			p2[1] = UnityEngine.Random.Range(4,12);
			p2[2] = UnityEngine.Random.Range(0,12);
			for (jdx = 0; jdx != 3; ++jdx) Swap(p2,jdx, UnityEngine.Random.Range(jdx, 3));

			// EXTRAS
			int[] p3 = new int[10]; 
			// The tail containers draw from extras: four codes from indexes 1..7, then six from
			// indexes 0..1, so most of the tail is fruit or cloud1.
			p3[0] = extras[UnityEngine.Random.Range(1,8)];  // low probability
			p3[1] = extras[UnityEngine.Random.Range(1,8)];  // low probability
			p3[2] = extras[UnityEngine.Random.Range(1,8)];  // low probability
			p3[3] = extras[UnityEngine.Random.Range(1,8)];  // low probability
			
			p3[4] = extras[UnityEngine.Random.Range(0,2)];  // high probability
			p3[5] = extras[UnityEngine.Random.Range(0,2)]; 	// high probability
			p3[6] = extras[UnityEngine.Random.Range(0,2)]; 	// high probability
			p3[7] = extras[UnityEngine.Random.Range(0,2)]; 	// high probability

			p3[8] = extras[UnityEngine.Random.Range(0,2)]; 	// high probability
			p3[9] = extras[UnityEngine.Random.Range(0,2)]; 	// high probability

			int[] l;
			l = new int[p1.Length + p2.Length + p3.Length];
			jdx = 0;
			for (idx=0; idx<p1.Length; idx++) {
			 	l[jdx] = p1[idx]; jdx++;
			}
			for (idx=0; idx<p2.Length; idx++) {
			 	l[jdx] = p2[idx]; jdx++;
			}
			for (idx=0; idx<p3.Length; idx++) {
			 	l[jdx] = p3[idx]; jdx++;
			}
			p1 = null; p2 = null; p3 = null;
			
	  		Transform[] loc = null;
			// loc stays null for any other name starting with cliff, so only the four cliffs may
			// use that prefix.
			switch (co.name) {
				case  "cliff1": loc=cliff1; break ;
				case  "cliff2": loc=cliff2; break ;
				case  "cliff3": loc=cliff3; break ;
				case  "cliff4": loc=cliff4; break ;
			}
			
			int ndx = 0;
			int count = 0;
			Transform fx = null;
			int nocount = 0;
			

			try {
				// Loads avatars only when a friend list exists and the score_uid entry at
				// accumulated_paces + 3 holds comma-separated names. Any exception here, such as
				// an index past the end, empties avatars instead of stopping the refill.
				if (ConnectScript.fbuids.length > 0 && !String.IsNullOrEmpty(ConnectScript.score_uid[accumulated_paces+3]) ) {
					avatars = ConnectScript.score_uid[accumulated_paces+3].Split(',');
					for (idx = 0; idx != 6; ++idx) Swap(ran,idx, UnityEngine.Random.Range(idx, 6));
				}
			}  catch(Exception) {
				avatars.Clear();
			}
			
			for (idx=0; idx<loc.Length; idx++) {
				if (idx<avatars.length) {
					// An avatar is a child of this object found by name; it goes 5 units above
					// container ran[idx] and becomes that container's child, so it scrolls with
					// the cliff.
					fx  =  tr.FindChild(avatars[idx] as string);
					fx.rotation = loc[ran[idx]].rotation;
					fx.position = loc[ran[idx]].position;
					Vector3 tlp ;
					tlp = fx.localPosition;
					tlp.y =  tlp.y + 5;
					fx.localPosition = tlp;
					fx.parent = loc[ran[idx]];
				}
		
				nocount  = l[idx];
				// Copies the chosen pool's free count into ndx, its next slot into count, the
				// object into fx and the pool size into nocount, so the shared code below can
				// place and advance any pool.
				if (nocount==0) {
					ndx    = fruit_avail;
					count  = fruit_ndx;
					fx     = fruit[count];
					nocount = fruit.Length;
				} else 
				if (nocount==1) {
					ndx    = cloud1_avail;
					count  = cloud1_ndx;
					fx     = cloud1[count];
					nocount = cloud1.Length;
				} else 
				if (nocount==2) {
					ndx    = cloud2_avail;
					count  = cloud2_ndx;
					fx     = cloud2[count];
					nocount = cloud2.Length;
				} else 
				if (nocount==3) {
					ndx    = cloud3_avail;
					count  = cloud3_ndx;
					fx     = cloud3[count];
					nocount = cloud3.Length;
				} else 
				if (nocount==4) {
					ndx    = rock1_avail;
					count  = rock1_ndx;
					fx     = rock1[count];
					nocount = rock1.Length;
				} else 
				if (nocount==5) {
					ndx    = rock2_avail;
					count  = rock2_ndx;
					fx     = rock2[count];
					nocount = rock2.Length;
				} else 
				if (nocount==6) {
					ndx    = board1_avail;
					count  = board1_ndx;
					fx     = board1[count];
					nocount = board1.Length;
				} else 
				if (nocount==7) {
					ndx    = board2_avail;
					count  = board2_ndx;
					fx     = board2[count];
					nocount = board2.Length;
				} else 
				if (nocount==8) {
					ndx    = board3_avail;
					count  = board3_ndx;
					fx     = board3[count];
					nocount = board3.Length;
				} else 
				if (nocount==9) {
					ndx    = tree1_avail;
					count  = tree1_ndx;
					fx     = tree1[count];
					nocount = tree1.Length;
				} else 
				if (nocount==10) {
					ndx    = tree2_avail;
					count  = tree2_ndx;
					fx     = tree2[count];
					nocount = tree2.Length;
				} else 
				if (nocount==11) {
					ndx    = tree3_avail;
					count  = tree3_ndx;
					fx     = tree3[count];
					nocount = tree3.Length;
				} else 
				if (nocount==12) {
					// Specials take ndx 2 to pass the free-count test and a size of 1; nothing
					// below counts codes 12..14, so each placement just moves the one object.
					ndx    = 2;    // Flag Blue
					count  = 0;
					fx     = fruitblue;
					nocount = 1;
				} else 
				if (nocount==13) {
					ndx    = 2;
					count  = 0;
					fx     = fruitgreen;
					nocount = 1;
				} else 
				if (nocount==14) {
					ndx    = 2;
					count  = 0;
					fx     = fruitpurple;
					nocount = 1;
				} 
					
				// A pool places an object only when at least two are parked. Example: with
				// fruit_avail at 1, the container stays empty and fruit_ndx is unchanged.
				if (ndx>1) {    // Position
					fx.position = loc[idx].position;
					fx.rotation = loc[idx].rotation;
					fx.parent = loc[idx];
					Vector3 tsc ;
					tsc = fx.localScale;
					// Random mirroring on x varies the look; clouds (codes 1..3) also get a random
					// local height of 2..5.
					if (UnityEngine.Random.Range(0,2)==1) {
						tsc.x = -1;
					} else {
						tsc.x =  1;
					}
					fx.localScale = tsc;
					if (l[idx]<4 && l[idx]>0) {
						Vector3 tpos ;
						tpos = fx.localPosition;
						tpos.y = UnityEngine.Random.Range(2,6);
						fx.localPosition = tpos;
					}
								
					// Leaves the free count until the object reaches this trigger again and the
					// return branch counts it back.
					if (l[idx]==0) fruit_avail--; else
					if (l[idx]==1) cloud1_avail--; else
					if (l[idx]==2) cloud2_avail--; else
					if (l[idx]==3) cloud3_avail--; else
					if (l[idx]==4) rock1_avail--; else
					if (l[idx]==5) rock2_avail--; else
					if (l[idx]==6) board1_avail--; else
					if (l[idx]==7) board2_avail--; else
					if (l[idx]==8) board3_avail--; else
					if (l[idx]==9) tree1_avail--; else
					if (l[idx]==10) tree2_avail--; else
					if (l[idx]==11) tree3_avail--; else {}
					
				    count++ ;
				    
					// Advances the pool slot with wrap: with 8 objects, slot 7 is followed by slot
					// 0.
					if (count>=nocount) {
						if (l[idx]==0) fruit_ndx = 0; else
						if (l[idx]==1) cloud1_ndx = 0; else
						if (l[idx]==2) cloud2_ndx = 0; else
						if (l[idx]==3) cloud3_ndx = 0; else
						if (l[idx]==4) rock1_ndx = 0; else
						if (l[idx]==5) rock2_ndx = 0; else
						if (l[idx]==6) board1_ndx = 0; else
						if (l[idx]==7) board2_ndx = 0; else
						if (l[idx]==8) board3_ndx = 0; else
						if (l[idx]==9) tree1_ndx = 0; else
						if (l[idx]==10) tree2_ndx = 0; else
						if (l[idx]==11) tree3_ndx = 0; else {}
					} else {
						if (l[idx]==0) fruit_ndx++; else
						if (l[idx]==1) cloud1_ndx++; else
						if (l[idx]==2) cloud2_ndx++; else
						if (l[idx]==3) cloud3_ndx++; else 
						if (l[idx]==4) rock1_ndx++; else
						if (l[idx]==5) rock2_ndx++; else
						if (l[idx]==6) board1_ndx++; else
						if (l[idx]==7) board2_ndx++; else 
						if (l[idx]==8) board3_ndx++; else
						if (l[idx]==9) tree1_ndx++; else
						if (l[idx]==10) tree2_ndx++; else
		    			if (l[idx]==11) tree3_ndx++; else {}
					}
		 		}
		    }
			loc = null;
			float tpz;
			// The cliff moves only after its containers are filled, and the placed objects are its
			// children, so they travel with it.
			tpz  = co.transform.position.z + 73;
			Vector3 temp ;
			temp = co.transform.position;
			temp.z = tpz;
			co.transform.position = temp;
		}	else	{							// Off screen: return to pool
			
			// Reparenting first stops the object from moving with its cliff; it is then placed 10
			// units back from where it hit the trigger.
			co.transform.parent = transform;
			
			float tpz;
			tpz  = co.transform.position.z - 10;
			Vector3 temp;
			temp = co.transform.position;
			temp.z = tpz;
			co.transform.position = temp;
			
			// Instantiate gives clones a name with a parenthesised suffix; cutting at the first (
			// turns fruit(Clone) into fruit. Other names fall to default and are only reparented
			// and moved.
			if (co.name.IndexOf("(")>0) co.name = co.name.Substring(0, co.name.IndexOf("("));
			switch (co.name) {
				case  "fruit"  :
					fruit_avail++;  
					break;
				case  "cloud1" :
				    cloud1_avail++; 
		 			break;
		 		case  "cloud2" :
				    cloud2_avail++; 
		 			break;
				case  "cloud3" :
				    cloud3_avail++; 
		 			break;
				case  "rock1"  :
				    rock1_avail++;  
					break;
				case  "rock2"  :
		    		rock2_avail++;  
					break;
				case  "board1" :
				    board1_avail++; 
		 			break;
				case  "board2" :
				    board2_avail++; 
		 			break;
				case  "board3" :
				    board3_avail++; 
		 			break;
				case  "tree1"  :
		    		tree1_avail++;  
					break;
				case  "tree2"  :
		    		tree2_avail++;  
					break;
				case  "tree3"  :
		    		tree3_avail++;  
					break;
				default        :
		    		
					break;
			}
		
		}

	}
	
	/// <summary>
	/// Swaps two entries in place; used for the shuffles of p1, p2 and ran.
	/// </summary>
	public virtual void Swap(int[] arr, int id1, int id2) {
		int mid  = arr[id1];
		arr[id1] = arr[id2];
		arr[id2] = mid;
	}
	
	
	
	/// <summary>
	/// Every call plays the pickup sound and adds one fruit, whatever q is. Code 0 bursts the fruit
	/// effect at p, 4 starts the shield, 5 starts a boost with four shots and a green tint, and 6
	/// starts flight.
	/// </summary>
	public virtual void CollectFruit(Vector3 p, int q){
	  source.PlayOneShot(sounds[0]);
		switch (q.ToString()) {
			case  "0"  :   // Fruit
			    effects[0].gameObject.SendMessage("Burst", p, SendMessageOptions.DontRequireReceiver); 
				break;
			case  "4"  :    // Shield
				kiwiScript.StartCoroutine(kiwiScript.ShieldOn());
		        break;
			case  "5"  :    // Jet
			    StartCoroutine(Accelerate());
			    StartCoroutine(Burst());
			    StartCoroutine(ColorFade(Color.green));
				break;
			case  "6"  :    // Wings
				kiwiScript.StartCoroutine(kiwiScript.Fly());
				break;

			default:
				break;
		}
		accumulated_fruit++;
	}
	

	private bool isColoring 	= false ;

	/// <summary>
	/// Tints fog and the light with c, then blends toward white at 2 × deltaTime per frame until c
	/// equals white, holding while paused. Clearing isColoring before waiting a frame stops an
	/// earlier loop that checks the flag in between.
	/// </summary>
	public virtual IEnumerator ColorFade(Color c) {
		isColoring = false ;
		yield return typeof(WaitForEndOfFrame);
		isColoring = true;
		while (isColoring) {
			while (pause) yield return typeof(WaitForEndOfFrame);
		    c  = Color.Lerp(c, Color.white, 2*Time.deltaTime);
		    RenderSettings.fogColor = c; li.color = c;
		    if (c==Color.white) isColoring = false;
		    yield return typeof(WaitForEndOfFrame);
		}
	}
	
	


	/// <summary>
	/// Advances the index before firing, so after Reset the first shot uses ammo[1]; with three
	/// rounds the order is 1, 2, 0, 1. Each shot also starts a yellow tint.
	/// </summary>
	public virtual void FireAmmo() {
		StartCoroutine(ColorFade(Color.yellow));
	    ammo_ndx++;
		if (ammo_ndx>=ammo.Length) ammo_ndx  = 0;
		ammo[ammo_ndx].gameObject.SendMessage("Fire", SendMessageOptions.DontRequireReceiver); 
	}
	
	/// <summary>
	/// Four shots 0.2 game seconds apart, which come faster in real time at higher time scales.
	/// </summary>
	public virtual IEnumerator Burst() {
		FireAmmo();
		yield return new WaitForSeconds(0.2f);
		FireAmmo();
		yield return new WaitForSeconds(0.2f);
		FireAmmo();
		yield return new WaitForSeconds(0.2f);
		FireAmmo();
	}
	
	
	/// <summary>
	/// Boosts above the current speeds: mov2 = mov + 0.51 and tScale2 = tScale + 3, so a base of 1
	/// becomes 4. While not paused, both then ease toward mov and tScale by 0.2 × deltaTime per
	/// frame. Once tScale2 is within 0.1 of tScale, the boost ends and the base scale is restored.
	/// A second call restarts both values from the current base.
	/// </summary>
	public virtual IEnumerator Accelerate() {
		mov2    = mov+0.51f;
   	    tScale2   = tScale+3;
		Time.timeScale    = tScale2;

		isAccelerating    = true;
		while (isAccelerating) {
			while (pause) yield return typeof(WaitForEndOfFrame);
			mov2      = Mathf.Lerp(mov2,mov,0.2f*Time.deltaTime);
			tScale2   = Mathf.Lerp(tScale2,tScale,0.2f*Time.deltaTime);
			if (tScale2-tScale<0.1f)  isAccelerating    = false;
			yield return typeof(WaitForEndOfFrame);
		}
		Time.timeScale  = tScale;

	}
	
	
	/// <summary>
	/// Restores the camera and pivot, the height target 34, counters and StartFrom's speeds. It
	/// parks every pooled object, ammo round and avatar under this object at z -50 (ammo at -60
	/// with colliders off) and sets each free count to the full pool size. It then tells the player
	/// to reset and slides it to z 0 while not paused, so it waits out any open screen.
	/// </summary>
	public virtual IEnumerator Reset() {
	    moveCam3D  = new Vector3(0, 15, -23);
	    cam3D.position  = moveCam3D;
		cam3D.eulerAngles = new Vector3(18.434f, 0f, 0f);
	    rotzPivot  = 0;
		Vector3 temp = pivot.eulerAngles;
		temp.z = 0;
		pivot.eulerAngles = temp;
		
		posyKiwi  		= 34;
		accumulated_paces = 0 ;
		isAccelerating  = false;
		
	    countspecial    = 0;
		
		fruit_avail = fruit.Length ;
		fruit_ndx = 0;
		foreach (Transform tempObject in fruit) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			// Only fruit get their collider switched on here; other pools keep their collider
			// state.
			tempObject.collider.enabled = true;
			tempObject.parent = transform;
		}
		
		cloud1_avail = cloud1.Length ;
		cloud1_ndx = 0;
		foreach (Transform tempObject in cloud1) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		cloud2_avail = cloud2.Length ;
		cloud2_ndx = 0;
		foreach (Transform tempObject in cloud2) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}

		cloud3_avail = cloud3.Length ;
		cloud3_ndx = 0;
		foreach (Transform tempObject in cloud3) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		
		rock1_avail = rock1.Length ;
		rock1_ndx = 0;
		foreach (Transform tempObject in rock1) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		rock2_avail = rock2.Length ;
		rock2_ndx = 0;
		foreach (Transform tempObject in rock2) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		
		rock1_avail = rock1.Length ;
		rock1_ndx = 0;
		foreach (Transform tempObject in rock1) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		
		board1_avail = board1.Length ;
		board1_ndx = 0;
		foreach (Transform tempObject in board1) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		board2_avail = board2.Length ;
		board2_ndx = 0;
		foreach (Transform tempObject in board2) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		board3_avail = board3.Length ;
		board3_ndx = 0;
		foreach (Transform tempObject in board3) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		
		tree1_avail = tree1.Length ;
		tree1_ndx = 0;
		foreach (Transform tempObject in tree1) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		tree2_avail = tree2.Length ;
		tree2_ndx = 0;
		foreach (Transform tempObject in tree2) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		tree3_avail = tree3.Length ;
		tree3_ndx = 0;
		foreach (Transform tempObject in tree3) {
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		ammo_ndx = 0;
		foreach (Transform tempObject in ammo) {
			Vector3 position = tempObject.position;
			position.z = -60;
			tempObject.position = position;
			tempObject.collider.enabled = false;
			tempObject.parent = transform;
		}
		
		foreach (avatar friend in GetComponentsInChildren<avatar>()) {
			Transform tempObject = friend.transform;
			Vector3 position = tempObject.position;
			position.z = -50;
			tempObject.position = position;
			tempObject.parent = transform;
		}
		
		// The highest unlocked start wins: i200, then i100, then i50, otherwise pace 0.
		if (PlayerPrefs.HasKey("i200")) { 
		  StartFrom(200) ;
		}  else if (PlayerPrefs.HasKey("i100")) { 
		  StartFrom(100) ;
		}  else if (PlayerPrefs.HasKey("i50")) { 
		  StartFrom(50) ;
		}  else {
		  StartFrom(0) ;
		}
		
	    kiwi.gameObject.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);  
	
		// Eases z with factor 3 × deltaTime and snaps it to 0 once it is within 0.1.
		while (kiwi.localPosition.z<-0.1f) {
			while(pause)  yield return typeof(WaitForEndOfFrame);
			Vector3 tempk = kiwi.localPosition;
			tempk.z = Mathf.Lerp(kiwi.localPosition.z, 0, 3*Time.deltaTime);
			kiwi.localPosition = tempk;
			yield return typeof(WaitForEndOfFrame);     
		}
		
		temp = kiwi.localPosition;
		temp.z = 0;
		kiwi.localPosition = temp;
		
		System.GC.Collect();

	}
	

	
	/// <summary>
	/// Ends a run with a blank screen, crash sound and effect, sets tScale back to 1, then waits
	/// two seconds. Beating the stored paces picks screen 9 and skips saving and resetting here.
	/// Otherwise it saves the fruit total, fades to black, resets, fades back and picks screen 3.
	/// </summary>
	public virtual IEnumerator GameOver(Vector3 p) {
	    plays++;      
	    int scr;
	    
		StartCoroutine(ScreenGet(0)); // Blank screen
		
	    source.PlayOneShot(sounds[1]);
		effects[1].gameObject.SendMessage("Burst", p, SendMessageOptions.DontRequireReceiver); 

	    tScale  = 1;
		yield return new WaitForSeconds(2);  // let the crash sound be heard
		scr = 0;
		
		if (accumulated_paces>PlayerPrefs.GetInt("paces")) { 
		  scr = 9 ;
		  screen_save = 9;
		} else  { 
		  scr = 3 ;
		  screen_save = 3;
		  
		  SavePrefs("fruit", accumulated_fruit);
		  yield return StartCoroutine(FadeIn());
		  StartCoroutine(Reset());
		  StartCoroutine(FadeOut());

		}
	   
	    // Shows one tip per run for the first four runs of a session, each only when the stored
	    // tip stage matches. Example: a player who saw tip 1 in an earlier session gets tip 2 on
	    // the second run of the next one. Tip 4 is skipped when a uid is stored.
	    if (plays==1 && PlayerPrefs.GetInt("tip")==0) {
	      PlayerPrefs.SetInt("tip", 1) ;
	      scr = 1 ;
	      output  = LocaleSet.dir["tip1"];
	    } else if (plays==2 && PlayerPrefs.GetInt("tip")==1) {
	      PlayerPrefs.SetInt("tip", 2) ;
	      scr = 1 ;
	      output  = LocaleSet.dir["tip2"];
		} else if (plays==3 && PlayerPrefs.GetInt("tip")==2) {
	      PlayerPrefs.SetInt("tip", 3) ;
	      scr = 1 ;
	      output  = LocaleSet.dir["tip3"];
		} else if (plays==4 && PlayerPrefs.GetInt("tip")==3 && !PlayerPrefs.HasKey("uid")) {
	      PlayerPrefs.SetInt("tip", 4) ;
	      scr = 1 ;
	      output  = LocaleSet.dir["tip4"];
		}
	      
		// When a tip is due, screen 1 replaces the chosen screen while screen_save keeps 9 or 3.
		StartCoroutine(ScreenGet(scr));

	    PlayerPrefs.Save();

	    
	}
	
	
	/// <summary>
	/// Blanks the screen and waits for the full fade to black before quitting.
	/// </summary>
	public virtual IEnumerator Quit() {
		StartCoroutine(ScreenGet(0));
	    yield return StartCoroutine(FadeIn());
	    Application.Quit();
	}
	

	
	/// <summary>
	/// Widens every fruit trigger sphere to radius 6; DisableMagnet sets it back to 2 after waiting
	/// one frame.
	/// </summary>
	public virtual void EnableMagnet() {
	    SphereCollider sco = null;
	    foreach (Transform tempObject in fruit) {
	    sco = (SphereCollider)tempObject.GetComponent(typeof(SphereCollider));
	    sco.radius =  6;
	  	}
	}
	

	public virtual  IEnumerator DisableMagnet() {
		yield return typeof(WaitForEndOfFrame);
	    SphereCollider sco = null;
	    foreach (Transform tempObject in fruit) {
		    sco = (SphereCollider)tempObject.GetComponent(typeof(SphereCollider));
		    sco.radius =  2;
		}
	}
	
	
	/// <summary>
	/// Sets the pace count and a speed preset: 0 gives mov 0.2 and tScale 1, 50 gives 0.28 and
	/// 1.48, 100 gives 0.37 and 1.99, 200 gives 0.54 and 3.0. Any other value only sets
	/// accumulated_paces and keeps the current speeds.
	/// </summary>
	public virtual void StartFrom(int p){
	    accumulated_paces = p;
		switch (p.ToString()) {
			case  "0"  :
				mov = 0.2f;
				tScale = 1;
				break;
			case  "50" :
				mov = 0.28f;
				tScale = 1.48f;
				break;
			case  "100":
				mov = 0.37f;
				tScale = 1.99f;
				break;
			case  "200":
				mov = 0.54f;
				tScale = 3.0f;
				break;
		}
	}
	
	
}
