/*
 * Runs the in-game HUD: each unpaused frame it refreshes the fruit and score labels, shows each
 * power-up button only while the fruit count covers its cost, and turns taps, swipes and keys into
 * GameControl actions. Fire costs 10 fruit, fly 20 and shield 30, taken from
 * GameControl.accumulated_fruit before the effect starts on GameControl or KiwiScript. Settings
 * and store request screens 6 and 4; moves go through gc.Move with R, L, U or D. No input is read
 * while GameControl.pause is true.
 */
using UnityEngine;      

[System.Serializable]
public class scr_game : MonoBehaviour
{
		private GameControl gc;
		private KiwiScript kiwi;
		private Camera ca;
		private Transform tr;
	  private Transform btn_store;
	  private Transform btn_settings;
	  private GameObject btn_shield;
	  private GameObject btn_fly;
	  private GameObject btn_fire;
	  private TextMesh txt_fruit;
	  private TextMesh txt_paces;
	  private string strpaces;
		private string score;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		private Vector2 posDown;
	  private Vector2 posUp;
	  
	  public void Start () 
		{			
				// Restores the time scale held in GameControl, and pause is cleared below, so
				// entering this screen resumes play.
				Time.timeScale=GameControl.tScale;
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				kiwi=GameObject.FindGameObjectWithTag ("Player").GetComponent<KiwiScript>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				tr=transform;
				btn_store=tr.FindChild("btn_store");
				btn_settings=tr.FindChild("btn_settings");
				btn_shield=tr.FindChild("btn_shield").gameObject;
				btn_fly=tr.FindChild("btn_fly").gameObject;
				btn_fire=tr.FindChild("btn_fire").gameObject;
				txt_fruit=btn_store.GetComponentInChildren<TextMesh>();
				txt_paces=btn_settings.GetComponentInChildren<TextMesh>();
				txt_fruit.text=GameControl.accumulated_fruit.ToString();
				strpaces=LocaleSet.dir["points"];
				// The stored best under PlayerPrefs key paces is read once, 0 if never saved; with
				// 12 paces now and 40 stored, the label reads 12/40 followed by a line with the
				// points text.
				score=PlayerPrefs.GetInt("paces").ToString();
				txt_paces.text=GameControl.accumulated_paces.ToString()+"/"+score+"\n"+strpaces;
				
				// Zero marks that no touch is being tracked for a swipe.
				posDown = Vector3.zero;
				GameControl.pause=false;
		}
		
		public void Update() 
    {
    		if (!GameControl.pause)
    		{
		    		txt_fruit.text=GameControl.accumulated_fruit.ToString();
		    		txt_paces.text=GameControl.accumulated_paces.ToString()+"/"+score+"\n"+strpaces;
		    		
		    		// Each button is hidden below its cost and shown again at or above it, so a
		    		// use that leaves enough fruit brings the button back on the next frame.
		    		if (GameControl.accumulated_fruit<30 && btn_shield.active)
		    				btn_shield.SetActiveRecursively(false);
		    		else if (GameControl.accumulated_fruit>=30 && !btn_shield.active) 
		    				btn_shield.SetActiveRecursively(true);
		    		
		    		if (GameControl.accumulated_fruit<20 && btn_fly.active)
		    				btn_fly.SetActiveRecursively(false);
		    		else if (GameControl.accumulated_fruit>=20 && !btn_fly.active) 
		    				btn_fly.SetActiveRecursively(true);
		    		
		    		if (GameControl.accumulated_fruit<10 && btn_fire.active)
		    				btn_fire.SetActiveRecursively(false);
		    		else if (GameControl.accumulated_fruit>=10 && !btn_fire.active) 	
		    				btn_fire.SetActiveRecursively(true);
		    				
	    			/////////MOBILE INPUT
	    			if (Input.GetMouseButtonDown (0) && !toggled) 
	    			{
				        // posDown is set on every press, including presses on buttons, and starts
				        // swipe tracking.
				        posDown = Input.mousePosition;
				        ray = ca.ScreenPointToRay(Input.mousePosition);
					    	if (Physics.Raycast(ray,out hit,20))
					    	{
						    		hitname=hit.collider.gameObject.name.ToString();
						    		if (hitname.IndexOf("btn_")==0)
					  	  	{	
					  	  			hit.collider.animation.Play();
						    				switch (hitname)
													{
															case "btn_settings":	toggled=true;
																									gc.StartCoroutine(gc.ScreenGet(6));		break;
														
															case "btn_store":			toggled=true;
																							  		gc.StartCoroutine(gc.ScreenGet(4));		break;
														
															// Fire stays visible after use; its visibility
															// follows the threshold checks above on the next
															// frame.
															case "btn_fire":			GameControl.accumulated_fruit-=10;
																										gc.FireAmmo();												break;
																							
															case "btn_fly":			btn_fly.SetActiveRecursively(false);
																						GameControl.accumulated_fruit-=20;
																						kiwi.StartCoroutine(kiwi.Fly());					break;
																												
															case "btn_shield":	btn_shield.SetActiveRecursively(false);
																						GameControl.accumulated_fruit-=30;
																						kiwi.StartCoroutine(kiwi.ShieldOn());			break;
															default: 	break;																									
															
													}
						    	}
  	  			}
  	  			}
  	  			//On touch end / moved from start pos
  	  			else if (posDown!=Vector2.zero && !toggled) 
    			{
        				// Runs on frames without a new press, so the swipe fires as soon as the
        				// pointer is farther than GameControl.sense from the start, and posDown is
        				// then cleared so one gesture makes one move.
        				posUp = Input.mousePosition;
				        if( Vector2.Distance(posUp,posDown) > GameControl.sense ) // For remove taps
				        {
				            var lengthX = Vector2.Distance(new Vector2(posDown.x,0),new Vector2(posUp.x,0));//Distance x axis
				            var lengthY = Vector2.Distance(new Vector2(0,posDown.y),new Vector2(0,posUp.y));//Distance y axis
				            // The larger axis wins: from (100,200) to (180,230), x travels 80 and
				            // y 30, and the positive x change gives R.
				            if(lengthX > lengthY)  //horizontal movement
				            {
				            		if ((posUp.x - posDown.x) > 0)	gc.StartCoroutine(gc.Move("R"));
				            		else 														gc.StartCoroutine(gc.Move("L"));
				            }
				            else //vertical movement
				            {
				            		if ((posUp.y - posDown.y) > 0)			gc.StartCoroutine(gc.Move("U"));
				            		else  															gc.StartCoroutine(gc.Move("D"));
				            }
				            posDown=Vector2.zero;
				        }
    			}
    			/////////KEYBOARD INPUT
					if (Input.GetKeyDown("right"))
					{
						// Keys are checked in an else-if chain, so at most one key acts per frame;
						// the power-up keys also require the button to be visible, which this
						// frame's threshold checks tie to the fruit cost.
						gc.StartCoroutine(gc.Move("R"));
					}
					else if (Input.GetKeyDown("left"))
					{
						gc.StartCoroutine(gc.Move("L"));
					}
					else if (Input.GetKeyDown("up"))
					{
						gc.StartCoroutine(gc.Move("U"));
					}
					else if (Input.GetKeyDown("down"))
					{
						gc.StartCoroutine(gc.Move("D"));
					}
					else if (Input.GetKeyDown("p"))
					{
						gc.StartCoroutine(gc.ScreenGet(6));
					}
					else if (Input.GetKeyDown("s"))
					{
						gc.StartCoroutine(gc.ScreenGet(4));
					}
					else if (btn_fire.active && Input.GetKeyDown("1"))
					{
								GameControl.accumulated_fruit-=10;
								gc.FireAmmo();
								btn_fire.animation.Play();
					}
					else if (btn_fly.active && Input.GetKeyDown("2"))
					{
								GameControl.accumulated_fruit-=20;
								btn_fly.SetActiveRecursively(false);
								kiwi.StartCoroutine(kiwi.Fly());
					}
					else if (btn_shield.active && Input.GetKeyDown("3"))
					{
								GameControl.accumulated_fruit-=30;
								btn_shield.SetActiveRecursively(false);
								kiwi.StartCoroutine(kiwi.ShieldOn());
					}
			  }
    }
}
