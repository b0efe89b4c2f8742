/*
 * Lets the user pick a language: the pressed button's LocaleSet method switches the locale, then
 * the screen moves on to screen 0 or 6 depending on whether the stored locale was XX when it
 * opened.
 */
using UnityEngine;    
using System;

[System.Serializable]
public class scr_language : MonoBehaviour
{
		private GameControl gc;
		private Camera ca;
		private bool lo;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		
		public void Start() 
		{
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				// lo is fixed at Start, so choosing a language here does not change where this
				// visit leads.
				if (PlayerPrefs.GetString("locale")=="XX")  //First run?
					lo=true;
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
					    {	hit.collider.animation.Play();
							    toggled=true;
				    			switch (hitname)
				    			{
					    				case "btn_fr":LocaleSet.toFR();		break;
					    				case "btn_da":LocaleSet.toDA();		break;
					    				case "btn_es":LocaleSet.toES();		break;
					    				case "btn_de":LocaleSet.toDE();		break;
					    				case "btn_kl":LocaleSet.toKL();		break;
					    				// Any other btn_ name falls back to English.
					    				default			 :LocaleSet.toEN();		break;
					    		}
					    		if (!lo)	gc.StartCoroutine(gc.ScreenGet(6));		
					    		else 			gc.StartCoroutine(gc.ScreenGet(0));
					    }
					  }
					}
	   }
}
