/*
 * Sells four items for fruit: three stacking tiers and a magnet. Start fills the localized labels
 * and lights the on marker of each owned item. Update raycasts taps onto btn_ objects and locks
 * input. For an item it either sets GameControl.output and loads screen 1 when the item is owned
 * or unaffordable, or charges the fruit, saves the item key and applies the item. Any other btn_
 * name clears the lock.
 */
using UnityEngine;

[System.Serializable]
public class scr_shop : MonoBehaviour {

	private GameControl gc;
	private Camera ca;
	private TextMesh txt;
	
	private Ray ray;
	private RaycastHit hit;
	private string hitname;
	private bool toggled;

	// Use this for initialization
	public void Start () {
	
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		ca = GameObject.FindGameObjectWithTag("Cam2D").camera;
		((TextMesh)transform.FindChild("btn_store").GetComponentInChildren(typeof(TextMesh))).text = GameControl.FormatString(LocaleSet.dir["earn"],16);
		((TextMesh)transform.FindChild("btn_i50").FindChild("txt_item").GetComponentInChildren(typeof(TextMesh))).text = LocaleSet.dir["i50"];
		((TextMesh)transform.FindChild("btn_i100").FindChild("txt_item").GetComponentInChildren(typeof(TextMesh))).text = LocaleSet.dir["i100"];
		((TextMesh)transform.FindChild("btn_i200").FindChild("txt_item").GetComponentInChildren(typeof(TextMesh))).text = LocaleSet.dir["i200"];
		((TextMesh)transform.FindChild("btn_iMagnet").FindChild("txt_item").GetComponentInChildren(typeof(TextMesh))).text = LocaleSet.dir["iMagnet"];
		if(PlayerPrefs.HasKey("iMagnet")){((MeshRenderer)transform.FindChild("btn_iMagnet").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;}
		// Tiers stack: i200 lights all three markers and i100 lights i100 and i50. The highest key
		// is checked first, and the else-ifs skip the lower checks.
		if(PlayerPrefs.HasKey("i200")){
			((MeshRenderer)transform.FindChild("btn_i200").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;
			((MeshRenderer)transform.FindChild("btn_i100").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;
			((MeshRenderer)transform.FindChild("btn_i50").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;
		}else if(PlayerPrefs.HasKey("i100")){
			((MeshRenderer)transform.FindChild("btn_i100").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;
			((MeshRenderer)transform.FindChild("btn_i50").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;
		}else if(PlayerPrefs.HasKey("i50")){
			((MeshRenderer)transform.FindChild("btn_i50").FindChild("on").GetComponent(typeof(MeshRenderer))).enabled = true;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		if(Input.GetMouseButtonDown(0) && !toggled){
			ray = ca.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 20)){
				hitname = hit.collider.gameObject.name.ToString();
				if (hitname.IndexOf("btn_") == 0){
					// Locks input for every handled button; only the default branch unlocks it
					// again.
					toggled = true;
					hit.collider.animation.Play();
					switch (hitname){
					case "btn_no": // GO play
						gc.StartCoroutine_Auto(gc.ScreenGet(3));
					break;
					case "btn_store": // GO play
						gc.StartCoroutine_Auto(gc.ScreenGet(5));
						break;
	
					case "btn_i50":			
						// Owning a higher tier counts as owning this one, so i50 is refused once
						// i100 or i200 is saved.
						if(PlayerPrefs.HasKey("i50") || PlayerPrefs.HasKey("i100") || PlayerPrefs.HasKey("i200")){
							GameControl.output = LocaleSet.dir["owner"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else if(GameControl.accumulated_fruit < 250){
							GameControl.output = LocaleSet.dir["afford"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else{
							// Purchase order: deduct and save the fruit, save the item key so the
							// HasKey checks treat it as owned, then play the sound. StartFrom(50)
							// runs only when accumulated_paces is below 50; e.g. at 30 it is
							// called, at 80 it is skipped.
							GameControl.accumulated_fruit -= 250;		
							gc.SavePrefs("fruit",GameControl.accumulated_fruit);
							gc.SavePrefs("i50",1);
							GameControl.source.PlayOneShot(gc.sounds[5]);
							if( GameControl.accumulated_paces < 50) gc.StartFrom(50);
							gc.StartCoroutine_Auto(gc.ScreenGet(3));
						}
						break;
					case "btn_i100":		
						if(PlayerPrefs.HasKey("i100") || PlayerPrefs.HasKey("i200")){
							GameControl.output = LocaleSet.dir["owner"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else if(GameControl.accumulated_fruit < 500){
							GameControl.output = LocaleSet.dir["afford"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else{
							GameControl.accumulated_fruit -= 500;		
							gc.SavePrefs("fruit",GameControl.accumulated_fruit);
							gc.SavePrefs("i100",1);
							GameControl.source.PlayOneShot(gc.sounds[5]);
							if( GameControl.accumulated_paces < 100) gc.StartFrom(100);
							gc.StartCoroutine_Auto(gc.ScreenGet(3));
						}
						break;
					case "btn_i200":		
						if(PlayerPrefs.HasKey("i200")){
							GameControl.output = LocaleSet.dir["owner"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else if(GameControl.accumulated_fruit < 1000){
							GameControl.output = LocaleSet.dir["afford"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else{
							GameControl.accumulated_fruit -= 1000;		
							gc.SavePrefs("fruit",GameControl.accumulated_fruit);
							gc.SavePrefs("i200",1);
							GameControl.source.PlayOneShot(gc.sounds[5]);
							if( GameControl.accumulated_paces < 200) gc.StartFrom(200);
							gc.StartCoroutine_Auto(gc.ScreenGet(3));
						}
						break;				
					case "btn_iMagnet":		
						if(PlayerPrefs.HasKey("iMagnet")){
							GameControl.output = LocaleSet.dir["owner"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else if(GameControl.accumulated_fruit < 500){
							GameControl.output = LocaleSet.dir["afford"];
							GameControl.screen_save = 4;
							gc.StartCoroutine_Auto(gc.ScreenGet(1));
						}else{
							GameControl.accumulated_fruit -= 500;		
							gc.SavePrefs("fruit",GameControl.accumulated_fruit);
							gc.SavePrefs("iMagnet",1);
							GameControl.source.PlayOneShot(gc.sounds[5]);
							gc.EnableMagnet();
							gc.StartCoroutine_Auto(gc.ScreenGet(3));
						}
						break;
					default:
						// Any other btn_ name unlocks input again, so later taps still work.
						toggled = false;
						break;
					}//switch
				}//button
			}//if hit
		}//if down
	}
}
