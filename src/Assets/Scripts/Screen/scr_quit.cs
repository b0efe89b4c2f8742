/*
 * Asks for confirmation before quitting: btn_yes starts GameControl's Quit coroutine, btn_no goes
 * back to the screen in GameControl.screen_save, and either press locks the screen against a
 * second choice.
 */
using UnityEngine;

[System.Serializable]
public class scr_quit : MonoBehaviour
{
		private GameControl gc;
		private Camera ca;
		private TextMesh txt;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		
		public void Start () 
		{
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				txt=transform.FindChild("txt").GetComponent<TextMesh>();
				txt.text=GameControl.FormatString(LocaleSet.dir["quit"],25);
		}
		
		public void Update() 
    {
    		if (Input.GetMouseButtonDown(0) && !toggled)
    		{
    			ray = ca.ScreenPointToRay(Input.mousePosition);
				    if (Physics.Raycast(ray,out hit,30))
				    {
					    hitname=hit.collider.gameObject.name.ToString();
					    if (hitname.IndexOf("btn_")==0)
					    {	toggled=true;
					    		hit.collider.animation.Play();
								switch (hitname)
								{
									// screen_save holds whatever the last screen that set it
									// stored, so this returns there rather than to a fixed screen.
									case "btn_no":	gc.StartCoroutine(gc.ScreenGet(GameControl.screen_save));		break;
										
									case "btn_yes": gc.StartCoroutine(gc.Quit());		break;
										
								}
					    }
					  }
					}
	   }
}
