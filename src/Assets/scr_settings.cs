/*
 * Runs the settings screen. Start shows either btn_fb1 or btn_fb2 by login state and sends Toggle
 * to the music and sound buttons from saved prefs. Update raycasts taps onto btn_ objects and
 * changes screen, opens a link, flips an audio pref through Toggle, or starts the scores flow.
 * Only navigation and scores taps set toggled, so audio and link buttons can be tapped repeatedly.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class scr_settings : MonoBehaviour {

	private GameControl gc;
	private Camera ca;
	private GameObject btn_sound;
	private GameObject btn_music;
	
	private Ray ray;
	private RaycastHit hit;
	private string hitname;
	private bool toggled;

	// Use this for initialization
	public IEnumerator Start () {
		
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		ca = GameObject.FindGameObjectWithTag("Cam2D").camera;
		
		
		// A non-empty uid hides btn_fb1 and shows btn_fb2 with ConnectScript.image; otherwise
		// btn_fb2 is hidden.
		if(!String.IsNullOrEmpty(ConnectScript.uid)){
			transform.FindChild("btn_fb1").gameObject.SetActiveRecursively(false);
			(transform.FindChild("btn_fb2").FindChild("img")).renderer.material.mainTexture = ConnectScript.image;
			(transform.FindChild("btn_fb2").FindChild("img")).renderer.enabled = true;
		}else{
			transform.FindChild("btn_fb2").gameObject.SetActiveRecursively(false);
		}
	
		btn_music = transform.FindChild("btn_music").gameObject;
		btn_sound = transform.FindChild("btn_sound").gameObject;
		// The Toggle messages go out only after this yield, and only for prefs that read as 0. A
		// missing key also reads as 0, so it sends Toggle too.
		yield return typeof(WaitForEndOfFrame);
		if (PlayerPrefs.GetInt("music") == 0) btn_music.SendMessage("Toggle");
		if (PlayerPrefs.GetInt("sound") == 0) btn_sound.SendMessage("Toggle");
	}
	
	// Update is called once per frame
	public void Update () {
		if(Input.GetMouseButtonDown(0) && !toggled){
			ray = ca.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 20)){
				hitname = hit.collider.gameObject.name.ToString();
				if (hitname.IndexOf("btn_") == 0){
					hit.collider.animation.Play();
					switch (hitname){
					case "btn_play":
						gc.StartCoroutine_Auto(gc.ScreenGet(3));
						toggled = true;
						break;
					case "btn_about":
						gc.StartCoroutine_Auto(gc.ScreenGet(7));
						toggled = true;
						break;
					case "btn_language":
						gc.StartCoroutine_Auto(gc.ScreenGet(8));
						toggled = true;
						break;
					case "btn_fb1":
					case "btn_fb2":
						gc.StartCoroutine_Auto(gc.ScreenGet(12));
						toggled = true;
						break;
					// SendMessage reaches the button object's own Toggle, and the Toggle below
					// flips the saved pref and the audio.
					case "btn_music":         
						hit.collider.gameObject.SendMessage("Toggle");
						Toggle("music");
						break;
					case "btn_sound":
						hit.collider.gameObject.SendMessage("Toggle");
						Toggle("sound");
						break;
					case "btn_rate":
						Application.OpenURL("https://play.google.com/store/apps/details?id=net.valrevik.kiwi");
						break;
					case "btn_db3d":
						Application.OpenURL("https://play.google.com/store/apps/details?id=net.valrevik.doggieblues3d");
						break;
					case "btn_youtube":
						Application.OpenURL("http://youtu.be/sdUUx5FdySs");
						break;
					case "btn_scores": // world scores
						// screen_save is set to 6 first. With a uid, ConnectScript.friends is read
						// once while worldscore is set, and the flag is cleared; later reads use
						// the fbuids list. Without a uid, a connect is started instead.
						toggled = true;
						ConnectScript.ranking = true;
						GameControl.screen_save = 6;
						if(!String.IsNullOrEmpty(ConnectScript.uid)){
							if(ConnectScript.worldscore){
								ConnectScript.worldscore = false;
								GameControl.db.StartCoroutine_Auto(GameControl.db.FriendsRead(ConnectScript.friends));
							}else{
								GameControl.db.StartCoroutine_Auto(GameControl.db.FriendsRead(ConnectScript.fbuids.Join(",")));
							}
						}else{
							GameControl.db.StartCoroutine_Auto(GameControl.db.Connect_do());
						}
						break;
					default:
						toggled = false;
						break;
					}//switch
				}//button
			}//if hit
		}//if down
	}
	
	
	
	//Dow button actions
	
	public void Toggle (string p){
		// Any stored value other than 1, including a missing key that reads as 0, becomes 1, and 1
		// becomes 0. Music starts or stops GameControl.source, while sound sets the global
		// AudioListener volume, which also silences the music.
		int i = PlayerPrefs.GetInt(p);
		if(i == 1){i = 0;}else{i = 1;}
		gc.SavePrefs(p,i);
		switch (p){
		case "music":
			if(i == 1){
				GameControl.source.Play();
			}else{
				GameControl.source.Stop();
			}
		break;
		case "sound":
			if(i == 1){
				AudioListener.volume = 1;
			}else{
				AudioListener.volume = 0;
			}
		break;
		}//switch p			
	}
}
