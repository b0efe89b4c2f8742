/*
 * Lets the player claim each of two one-time share actions. Start lights the on marker for each
 * share key already saved. Update raycasts a tap and locks input on any btn_ hit. For btn_share1
 * or btn_share2 it shows the used message, calls Share_do with the share number when a uid exists,
 * or stores the number in ConnectScript.sharing and starts a connect.
 */
using UnityEngine;
using System;

[System.Serializable]
public class scr_share : MonoBehaviour {

	private GameControl gc;
	private Camera ca;
	private Transform btn_like;
	private Transform btn_share;

	private Ray ray;
	private RaycastHit hit;
	private string hitname;
	/// <summary>
	/// Set on the first btn_ hit and never cleared in this class, so the screen takes a single
	/// button tap.
	/// </summary>
	private bool toggled;

	// Use this for initialization
	public void Start () {
	
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		ca = GameObject.FindGameObjectWithTag("Cam2D").camera;
		if(PlayerPrefs.HasKey("share1")){((MeshRenderer)transform.FindChild("btn_share1").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;}
		if(PlayerPrefs.HasKey("share2")){((MeshRenderer)transform.FindChild("btn_share2").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;}
		
	}
	
	// Update is called once per frame
	public void Update () {
		if(Input.GetMouseButtonDown(0) && !toggled){
			ray = ca.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 20)){
				hitname = hit.collider.gameObject.name.ToString();
				if (hitname.IndexOf("btn_") == 0){
					toggled = true;
					hit.collider.animation.Play();
					switch (hitname){
					case "btn_no": // GO play
						gc.StartCoroutine_Auto(gc.ScreenGet(4));
						break;
					case "btn_share1": // LIke			
						// screen_save is set to 5 before the branch, so it is set on the message,
						// share and connect paths alike.
						GameControl.screen_save = 5;
						if(PlayerPrefs.HasKey("share1")){
							GameControl.output = LocaleSet.dir["used"];
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else if(!String.IsNullOrEmpty(ConnectScript.uid)){
							GameControl.db.StartCoroutine_Auto(GameControl.db.Share_do(1));
						}else{
							// The pending share number is stored here because no uid exists yet,
							// and Connect_do is started without it as an argument.
							ConnectScript.sharing = 1;
							GameControl.db.StartCoroutine_Auto(GameControl.db.Connect_do());
						}
						break;
					case "btn_share2":	//Share		
						GameControl.screen_save = 5;
						if(PlayerPrefs.HasKey("share2")){
							GameControl.output = LocaleSet.dir["used"];
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else if(!String.IsNullOrEmpty(ConnectScript.uid)){
							GameControl.db.StartCoroutine_Auto(GameControl.db.Share_do(2));
						}else{
							ConnectScript.sharing = 2;
							GameControl.db.StartCoroutine_Auto(GameControl.db.Connect_do());
						}
						break;
					default:
						break;
					}//switch
				}//button
			}//if hit
		}//if down
	}
}
