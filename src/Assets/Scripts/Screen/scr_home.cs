/*
 * Shows the localized subtitle and sends a pressed button to GameControl: play requests screen 3
 * and settings screen 6.
 */
using UnityEngine;
using System;

[System.Serializable]
public class scr_home : MonoBehaviour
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
				txt=transform.GetComponentInChildren<TextMesh>();
				txt.text=LocaleSet.dir["subtitle"];
		}
		
		public void Update() 
    {
    		if (Input.GetMouseButtonDown(0) && !toggled)
    		{
    			ray = ca.ScreenPointToRay(Input.mousePosition);
				    if (Physics.Raycast(ray,out hit,20))
				    {
					    hitname=hit.collider.gameObject.name.ToString();
					    // A btn_ hit locks the screen against repeat presses while the screen
					    // change runs.
					    if (hitname.IndexOf("btn_")==0)
					    {	toggled=true;
					    		hit.collider.animation.Play();
						    switch (hitname)
						    {
								    case "btn_play":		gc.StartCoroutine(gc.ScreenGet(3));		break;
								    case "btn_settings":gc.StartCoroutine(gc.ScreenGet(6));		break;
								    // This button starts no screen change, so clearing the lock
								    // keeps the menu responsive after the video link opens.
								    case "btn_youtube": 	toggled=false;
								    											Application.OpenURL("http://youtu.be/sdUUx5FdySs");			break;								    
						    }
					    }
					  }
					}
	   }
}
