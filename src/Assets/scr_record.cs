/*
 * Shows the end-of-run result, turns paces beyond the saved paces value into fruit, and counts the
 * fruit total up on screen. Start pays out the award and runs the count-up. It then enables
 * btn_yes and clears toggled, so Update begins to accept taps. Update raycasts a tap onto a btn_
 * object and hands off to Do, which starts a share or connect, or fades to the next screen.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class scr_record : MonoBehaviour {

	private GameControl gc;
	private Camera ca;
	private TextMesh txt2;
	private TextMesh txt3;
	/// <summary>
	/// Fruit total before the award. The count-up starts from this value, while
	/// GameControl.accumulated_fruit already holds the new total.
	/// </summary>
	private int fruit;
	
	private Ray ray;
	private RaycastHit hit;
	private string hitname;
	/// <summary>
	/// Starts true so taps are ignored until Start has finished the count-up.
	/// </summary>
	private bool toggled = true;
	private bool shopping;

	// Use this for initialization
	public IEnumerator Start () {
	
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		ca = GameObject.FindGameObjectWithTag("Cam2D").camera;
		
		transform.FindChild("btn_yes").gameObject.SetActiveRecursively(false);
		((TextMesh)transform.FindChild("txt1").GetComponent(typeof(TextMesh))).text = LocaleSet.dir["record"];
		txt2 = (TextMesh)transform.FindChild("txt2").GetComponent(typeof(TextMesh));
		txt3 = (TextMesh)transform.FindChild("txt3").GetComponent(typeof(TextMesh));
		// Only paces above the saved paces value are paid out, one fruit per pace; e.g. 120 paces
		// against a saved 100 gives diff 20, and saving paces keeps the same paces from paying
		// twice.
		var diff = GameControl.accumulated_paces - PlayerPrefs.GetInt("paces");
		fruit = GameControl.accumulated_fruit;
		if(diff > 0){
		GameControl.accumulated_fruit += diff;
		gc.SavePrefs("fruit",GameControl.accumulated_fruit);
		gc.SavePrefs("paces",GameControl.accumulated_paces);
		}
		txt2.text = GameControl.accumulated_paces.ToString()+" "+LocaleSet.dir["points"];
		txt3.text = fruit.ToString();
		
		GameControl.source.PlayOneShot(gc.sounds[8]);
		yield return new WaitForSeconds(0.5f);
		if(diff > 0){
			yield return new WaitForSeconds(0.2f);
			// Spreads the count-up over about two seconds: with diff 4, step is 0.5 s. A wait is
			// skipped whenever the remaining ticks could no longer finish before end, so slow
			// frames don't stretch the count-up.
			float time = 2;
			var step = time / diff;
			var end = Time.time + time;
			while (diff > 0){
				diff --;
				fruit++;
				GameControl.source.PlayOneShot(gc.sounds[0]);
				txt3.text = fruit.ToString();
				if (Time.time + diff * step < end) yield return new WaitForSeconds(step);
			}
		}
		transform.FindChild("btn_yes").gameObject.SetActiveRecursively(true);
		transform.FindChild("btn_yes").animation.Play();
		toggled = false;
		
		if(!String.IsNullOrEmpty(ConnectScript.uid) && ConnectScript.worldscore){
			ConnectScript.worldscore = false;
			GameControl.db.StartCoroutine_Auto(GameControl.db.FriendsRead(ConnectScript.friends));
		}else if(!String.IsNullOrEmpty(ConnectScript.uid)){
			GameControl.db.StartCoroutine_Auto(GameControl.db.FriendsRead(ConnectScript.fbuids.Join(",")));
		}
	}
	
	// Update is called once per frame
	public void Update () {
		if(Input.GetMouseButtonDown(0) && !toggled){
			ray = ca.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 30)){
				hitname = hit.collider.gameObject.name.ToString();
				if (hitname.IndexOf("btn_") == 0){
					toggled = true;
					hit.collider.animation.Play();
					switch (hitname){
					case "btn_shop": // GO SHOPPING
						shopping = true;
						break;
					case "btn_brag":
						ConnectScript.bragging = true;
						break;
					default:
						break;
					}//switch
					StartCoroutine_Auto (Do());			
				}//button
			}//if hit
		}//if down
	}

	//Do here so we have a function to make sure we arent blocked by coroutine
	public IEnumerator Do () {
		if(ConnectScript.bragging){
		GameControl.screen_save = 9;	
			if(!String.IsNullOrEmpty(ConnectScript.uid)){
					GameControl.db.StartCoroutine_Auto(GameControl.db.Share_do(0));
			}else{
				GameControl.db.StartCoroutine_Auto(GameControl.db.Connect_do());				
			}
		}else{
			// Only FadeIn is waited on; Reset and the screen load run as separate coroutines, then
			// a 0.2 s pause comes before FadeOut.
			yield return gc.StartCoroutine_Auto( gc.FadeIn());
			gc.StartCoroutine_Auto( gc.Reset());
			if(shopping){
				gc.StartCoroutine_Auto( gc.ScreenGet(4));
			}else{
				gc.StartCoroutine_Auto( gc.ScreenGet(3));
			}
			yield return new WaitForSeconds(0.2f);			
			gc.StartCoroutine_Auto( gc.FadeOut());
		}
	}
}
