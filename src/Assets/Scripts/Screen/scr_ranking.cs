/*
 * Builds a scrollable score list, one instance of the rank prefab per entry in
 * ConnectScript.fbuids, under the head transform, and lets the user drag it and switch between
 * friends and world scores. Switching sets ConnectScript flags and screen_save to 6, then starts
 * GameControl.db.FriendsRead with the friend ids, the joined fbuids or the string null.
 */
using UnityEngine;
using System;

[System.Serializable]
public class scr_ranking : MonoBehaviour
{
		private GameControl gc;
		private Camera ca;  
		private Transform tr;
		public Transform rank;
		private Transform head;  
		private int items;
		private Ray ray;
		private RaycastHit hit;
		private string hitname;
		private bool toggled;
		
		private bool mdown;
		private float mdowny;
		private float repos;
		private float movedownY;
		private float sensitivity = 0.1f;
		
		public void Start() 
		{
				gc=GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameControl>();
				ca=GameObject.FindGameObjectWithTag ("Cam2D").camera;
				tr=transform;
				head=tr.FindChild("head");
				// worldscore picks the header text and lights the matching tab; that tab's
				// collider is disabled so the raycast in Update cannot hit it.
				if (ConnectScript.worldscore)
				{
						(head.GetComponentInChildren<TextMesh>()).text=GameControl.FormatString(LocaleSet.dir["fbtop10"],18);
						(tr.FindChild("btn_world").FindChild("on").renderer).enabled=true;
						(tr.FindChild("btn_world").collider).enabled=false;
				}
				else
				{
						(head.GetComponentInChildren<TextMesh>()).text=GameControl.FormatString(LocaleSet.dir["fbscores"],18);
						(tr.FindChild("btn_friends").FindChild("on").renderer).enabled=true;
						(tr.FindChild("btn_friends").collider).enabled=false;
				}
				
				Transform it;
				int i;
				for (i=0;i<ConnectScript.fbuids.length;i++)
				{
						// Each row starts at head's position and is parented to it, so dragging
						// head scrolls every row.
						it=Instantiate(rank, head.position, Quaternion.identity) as Transform;
						// The name packs rank, score and id: the first entry with score 350 and id
						// abc is named 1_350_abc.
						it.name=(i+1).ToString()+"_"+ConnectScript.fbscore[i].ToString()+"_"+ConnectScript.fbuids[i];
						it.parent=head;
						Vector3 pos=it.localPosition;
						// Row n sits n units below head in local space, one unit per row.
						pos.y=it.localPosition.y-(i+1);
						it.localPosition=pos;
						it.localScale=head.localScale;
				}
				// items is the entry count minus 3 and sets the scroll limit: 10 entries allow
				// head's local y from 1.5 to 8.5.
				items=i-3;
		}
		
		public void Update() 
    {
    		if (Input.GetMouseButtonDown(0) && !toggled)
    		{
    			ray = ca.ScreenPointToRay(Input.mousePosition);
    			mdown=true;
    			mdowny=Input.mousePosition.y;
				    if (Physics.Raycast(ray,out hit,20))
				    {
					    hitname=hit.collider.gameObject.name.ToString();
					    if (hitname.IndexOf("btn_")==0)
					    {	hit.collider.animation.Play();
								switch (hitname)
								{
									case "btn_no":			toggled=true;
																		gc.StartCoroutine(gc.ScreenGet(6));		break;
																		
									// Invite leaves the screen unlocked, so other buttons still
									// work afterwards.
									case "btn_invite": GameControl.db.Invite_do();		break;
																		
									case "btn_friends": toggled=true;
																			ConnectScript.ranking=true;
																			GameControl.screen_save=6;
																			// Switching from world to friends reads
																			// ConnectScript.friends; otherwise the current ids
																			// are joined with commas.
																			if (ConnectScript.worldscore)
																			{
																					ConnectScript.worldscore=false;
																					GameControl.db.StartCoroutine(GameControl.db.FriendsRead(ConnectScript.friends));
																			}
																			else GameControl.db.StartCoroutine(GameControl.db.FriendsRead(ConnectScript.fbuids.Join(",")));
																			break;
										
									case "btn_world": toggled=true;
																			ConnectScript.ranking=true;
																			GameControl.screen_save=6;
																			ConnectScript.worldscore=true;
																			GameControl.db.StartCoroutine(GameControl.db.FriendsRead("null"));
																			break;
										
									default:	toggled=false; break;
								}
					    }
					  }
					}
					else if (Input.GetMouseButtonUp(0))
							mdown=false;	
					
					if (mdown)
					{
							sensitivity=0.01f;
							movedownY=(Input.mousePosition.y-mdowny)*sensitivity;
							// Drags head rather than this object, at 0.01 units per pixel of
							// vertical pointer movement.
							Vector3 pos=head.localPosition;
							pos.y=head.localPosition.y+movedownY;
							head.localPosition=pos;
							mdowny=Input.mousePosition.y;
					}
					else
					{
							// After release, head eases back toward 1.5 or 1.5+items when outside
							// that range; -1 means no correction.
							if (head.localPosition.y<1.5f) repos=1.5f;
							else if (head.localPosition.y>(1.5f+items)) repos=1.5f+items;
							else repos=-1;
							if (repos!=-1)
							{
									Vector3 lpos=head.localPosition;
									lpos.y=Mathf.Lerp(head.localPosition.y,repos,4 * Time.deltaTime );
									head.localPosition=lpos;
							}
					}
	   }
}
