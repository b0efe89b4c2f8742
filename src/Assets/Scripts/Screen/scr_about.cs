/*
 * Shows the localized about text on a panel the user can drag vertically, easing it back into
 * range on release. Its close button locks input and requests screen 6; the two link buttons open
 * external pages and leave the panel active.
 */
using UnityEngine;      

[System.Serializable]
public class scr_about : MonoBehaviour
{
		private GameControl gc;
		private Camera ca;
		private TextMesh txt;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		
		private bool mdown;
		private float mdowny;
		private float repos;
		private float movedownY;
		private float sensitivity = 0.1f;
		
		public void Start () 
		{
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				txt=transform.FindChild("txt").GetComponent<TextMesh>();
				txt.text=GameControl.FormatString(LocaleSet.dir["about"],25);
		}
		
		public void Update() 
    {
				// The drag start is recorded on any press, even one that hits no button; toggled,
				// set only by btn_no, stops later presses.
				if (Input.GetMouseButtonDown(0) && !toggled)
    		{
    				ray = ca.ScreenPointToRay(Input.mousePosition);
    				mdown=true;
    				mdowny=Input.mousePosition.y;
				    if (Physics.Raycast(ray,out hit,30))
				    {
					    hitname=hit.collider.gameObject.name.ToString();
					    if (hitname.IndexOf("btn_")==0)
					    {	hit.collider.animation.Play();
								switch (hitname)
								{
									case "btn_no":	toggled=true;
																		gc.StartCoroutine(gc.ScreenGet(6));	break;
																	
									case "btn_almeto": Application.OpenURL("http://artist.example");		break;
									
									case "btn_valrevik": Application.OpenURL("http://studio.example");		break;
										
								}
					    }
					  }
					
					}
					else if (Input.GetMouseButtonUp(0))
							mdown=false;	
					
					if (mdown)
					{
							sensitivity=0.01f;
							// Moves by the pointer's per-frame change times 0.01: a 50-pixel
							// upward drag raises the panel 0.5 units, and mdowny is then reset so
							// each frame adds only its own change.
							movedownY=(Input.mousePosition.y-mdowny)*sensitivity;
							Vector3 pos=transform.position;
							pos.y=transform.position.y+movedownY;
							transform.position=pos;
							mdowny=Input.mousePosition.y;
					}
					else
					{
							// After release, a local y below 0 targets 0, above 7.09 targets 7.09,
							// and -1 means in range; Lerp then closes part of the gap each frame.
							if (transform.localPosition.y<0) repos=0;
							else if (transform.localPosition.y>7.09f) repos=7.09f;
							else repos=-1;
							if (repos!=-1)
							{
									Vector3 lpos=transform.localPosition;
									lpos.y=Mathf.Lerp(transform.localPosition.y,repos,4 * Time.deltaTime );
									transform.localPosition=lpos;
							}
					}	
	   }
}
