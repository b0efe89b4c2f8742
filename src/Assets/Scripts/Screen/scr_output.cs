/*
 * Displays GameControl.output and, on btn_yes, returns to the screen stored in
 * GameControl.screen_save by the screen that started the action.
 */
using UnityEngine;      

[System.Serializable]
public class scr_output : MonoBehaviour
{
		private GameControl gc;
		private Camera ca;
		private TextMesh txt;
		private int line=25;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		
		public void Start () 
		{
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				txt=transform.GetComponentInChildren<TextMesh>();
				// Longer messages get smaller characters and a larger value passed to
				// FormatString: 90 characters gives size 0.035 and 30, 120 gives 0.030 and 35, and
				// under 80 keeps the prefab's size and 25.
				if (GameControl.output.Length>=100)
				{
						txt.characterSize=0.030f;
						line=35;
				}
				else if (GameControl.output.Length>=80)
				{
						txt.characterSize=0.035f;
						line=30;
				}
				txt.text=GameControl.FormatString(GameControl.output,line);				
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
									case "btn_yes":	gc.StartCoroutine(gc.ScreenGet(GameControl.screen_save));		break;
								}
					    }
					  }
					}		
	   }
}
