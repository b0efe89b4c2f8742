/*
 * Shows either the connect or the disconnect prompt, chosen by whether ConnectScript.uid is set,
 * and runs the matching GameControl.db coroutine when the action button is pressed. Before
 * starting it, screen_save records the screen that scr_output and scr_quit later pass to
 * ScreenGet.
 */
using UnityEngine;      

[System.Serializable]
public class scr_connect : MonoBehaviour
{
		private GameControl gc;
		private Camera ca;
		private string txtstr;
		private string btnstr;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		
		public void Start () 
		{
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				// A non-empty uid selects both disconnect texts; Update repeats the same test when
				// the button is hit, so label and action stay matched.
				if (!string.IsNullOrEmpty(ConnectScript.uid))
				{
						txtstr=GameControl.FormatString(LocaleSet.dir["disconnect"],25);
						btnstr=GameControl.FormatString(LocaleSet.dir["do_disconnect"],16);
				}
				else
				{
						txtstr=GameControl.FormatString(LocaleSet.dir["connect"],25);
						btnstr=GameControl.FormatString(LocaleSet.dir["do_connect"],16);	
				}
				(transform.FindChild("txt").GetComponent<TextMesh>()).text=txtstr;
				(transform.FindChild("btn_do").GetComponentInChildren<TextMesh>()).text=btnstr;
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
									case "btn_no":	gc.StartCoroutine(gc.ScreenGet(6));		break;
																		
									case "btn_do":	if (!string.IsNullOrEmpty(ConnectScript.uid))
																	{
																				// screen_save is set before the coroutine starts, so
																				// the value is in place for the later screen: 2
																				// after disconnecting, 6 after connecting.
																				GameControl.screen_save=2;
																				GameControl.db.StartCoroutine(GameControl.db.Disconnect_do());																				
																	}
																	else 
																	{
																				GameControl.screen_save=6;
																				GameControl.db.StartCoroutine(GameControl.db.Connect_do());	
																	} 
																				break;		
								}
					    }
					  }
					
					}		
	   }
}
