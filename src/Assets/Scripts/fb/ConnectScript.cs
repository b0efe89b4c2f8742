/*
 * Connects the player to Facebook through the Prime31 plugin, syncs settings, purchases and
 * progress with a web backend, and loads friend or world score lists. The TextMesh on this object
 * doubles as a signal channel: coroutines set it to "pending" and poll each frame until a login,
 * dialog or friends handler writes a result such as "loggedin=1", "dialog=1" or "friends=1". Login
 * runs Connect_do, then Handler_UID, then Connect_success, which chains into FriendsGet,
 * Handler_GetFriends and FriendsRead and may end in Share_do. Updates that fail to post are stored
 * in a PlayerPrefs entry keyed by the uid as "key1,key2|val1,val2" and resent later as one pack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Prime31;
using Array = UnityScript.Lang.Array;

public class ConnectScript : MonoBehaviour {

	/// <summary>
	/// Static so other scripts read the same session values; uid stays null while no one is logged
	/// in.
	/// </summary>
	public static string uid;
	/// <summary>
	/// Index of the share reward being earned (1 or 2); 0 means a plain share with no reward.
	/// </summary>
	public static int    sharing;
	public static bool   ranking;
	public static bool   bragging;
	public static Texture image;

	public static string friends;
	/// <summary>
	/// Score mapped to the comma-joined uids that hold it, rebuilt by each friends-mode
	/// FriendsRead.
	/// </summary>
	public static Dictionary<int,string> score_uid;
	public static bool   worldscore;
	public static Array  fbscore = new Array();
	public static Array  fbuids  = new Array();

	public  Transform   avatar;
	private GameControl gc;
	private TextMesh    state;
	private string 		url_load   = "http://game-host.example/Kiwi/userLoad.php";
	private string 		url_update = "http://game-host.example/Kiwi/userUpdate.php";
	private string 		url_friends= "http://game-host.example/Kiwi/userFriends.php";
	private string 		url_world  = "http://game-host.example/Kiwi/userWorld.php";

	private float stamp;
	private bool  isConnecting;
	/// <summary>
	/// Set while an update POST or queue flush runs, so UpdateUser calls wait their turn.
	/// </summary>
	private bool  working;

	public IEnumerator Start () {
		gc    = GetComponent(typeof(GameControl)) as GameControl;
		state = GetComponent(typeof(TextMesh)) as TextMesh;
		state.text = "pending";
		while (PlayerPrefs.GetString("locale") == "XX") yield return new WaitForEndOfFrame();

		FacebookAndroid.init (false);
		yield return new WaitForEndOfFrame();

		// Reconnects only if a uid was saved in an earlier session.
		if( PlayerPrefs.HasKey("uid") ) StartCoroutine( Connect_do() );
	}

	/// <summary>
	/// Ignored while Connect_do waits for login. Resuming with an invalid session logs in again;
	/// resuming after more than 300 real seconds reloads the user data.
	/// </summary>
	public void OnApplicationPause (bool p) {
		if (!isConnecting) {
			if (p) { 
				stamp = Time.realtimeSinceStartup;
				GameControl.screen_save = 6;
				gc.StartCoroutine(gc.ScreenGet(6)); 
			} else if(uid!=null && stamp>0) {
				if(!FacebookAndroid.isSessionValid()) 
					 StartCoroutine(Connect_do());
				else if(Time.realtimeSinceStartup-stamp>300)
					StartCoroutine(Connect_success(uid));
			}
		}
	}

	public void FriendsGet () { Facebook.instance.graphRequest ("me/friends", Handler_GetFriends); }

	public void Handler_GetFriends (string error,object result) {
		if (error!=null) { state.text="friends=0"; return; }

		// Parsing depends on the exact text jsonEncode produces, including the space before
		// "name". Each piece ending at a '}' that holds {"id":"...", "name is reduced to the id;
		// the 7 added to a skips the {"id":" prefix.
		string    s = Json.jsonEncode(result);
		int       a = 0;
		int 	  b = 0;
		string[]  p = s.Split(new char[] {'}'}); 
		for (int i=0; i<p.Length-1; i++) {
			a = p[i].IndexOf ("{\"id\":\"");
			b = p[i].IndexOf ("\", \"name");
			if (a>=0 && b>=0) {
				a += 7;
				p[i] = p[i].Substring (a, b - a);
			}
		}

		// Pieces without the id pattern are joined unchanged, and the piece after the last '}' is
		// never trimmed by the loop.
		s = new Array(p).join(",");
		state.text = "friends=1";
		StartCoroutine(FriendsRead(s)); 
	}

	public void Handler_UID (string error,object result) {
		if (error!=null) { Connect_fail(); return; }

		string s = Json.jsonEncode(result);
		// Takes the text between the first ":" and the first "}. For {"id":"12345"} this gives
		// 12345.
		int    a = s.IndexOf("\":\"")+3;
		int    b = s.IndexOf("\"}");
		uid      = s.Substring(a,b-a);
		StartCoroutine( Connect_success(uid) );
	}

	public IEnumerator FriendsRead (string p) {
		if(ranking) {
			GameControl.status = LocaleSet.dir["connecting"];
			gc.StartCoroutine(gc.ScreenGet(11));
		}

		WWWForm form = new WWWForm();
		WWW    data  = null;
		
		// World mode sends only this uid. Friends mode appends the player's own uid so the player
		// appears in the list.
		if(worldscore) {
			form.AddField("uid",uid);
			data = new WWW(url_world,form);
		} else {
			p += "," + uid;
			form.AddField("friends",p);
			data= new WWW(url_friends,form);
		}

		yield return data;
		if(!String.IsNullOrEmpty(data.error)) { if(ranking) Connect_fail(); yield break; }

		// The reply is "uids|scores" with comma-separated lists whose entries line up by index.
		Array arr = data.text.Split("|"[0]);
		fbscore.Clear();
		fbuids.Clear();
		fbuids = (arr[0] as string).Split(","[0]);
		fbscore= (arr[1] as string).Split(","[0]);

		if(!worldscore) {
			score_uid = new Dictionary<int,string>();
			for(int i=0 ; i < fbuids.length ; i++) {
				// A missing key makes the indexer throw, so the catch creates the entry. For uids
				// a,b,c and scores 10,5,10 the map becomes {10:"a,c", 5:"b"}.
				try {
					if(!String.IsNullOrEmpty(score_uid[UnityBuiltins.parseInt(fbscore[i] as string)]))
						  score_uid[UnityBuiltins.parseInt(fbscore[i] as string)] += "," + (fbuids[i] as string); 
				} catch(Exception) {
						  score_uid[UnityBuiltins.parseInt(fbscore[i] as string)]  = fbuids[i] as string; }
			}

			// Avatars are created only on the first friends load, while friends is still empty,
			// one per uid and named after it.
			if(String.IsNullOrEmpty(friends)) {
				friends = p;
				Transform tmp = null;
				foreach(string i in fbuids) {
					tmp = Instantiate (avatar) as Transform;
					tmp.name = i;
					tmp.parent = 	  gc.transform;
				}
			}
		}

		// ranking is cleared even when it was already false, because only the ScreenGet call is
		// inside the if.
		if(ranking) gc.StartCoroutine(gc.ScreenGet(13)); ranking=false;
	}

	public void LoggedOut () { if( PlayerPrefs.HasKey("uid") )StartCoroutine( Connect_do() ); }

	public void Invite_do () {
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters["title"  ] = PlayerPrefs.GetInt("paces")+" "+LocaleSet.dir["points"]+".. "+LocaleSet.dir["title"];
		parameters["message"] = LocaleSet.dir["message"];
		FacebookAndroid.showDialog("apprequests",parameters);
	}

	public IEnumerator Connect_do () { 
		isConnecting = true;
		GameControl.status = LocaleSet.dir["connecting"];
		gc.StartCoroutine(gc.ScreenGet(11));

		if(state.text!="loggedin=1") {
			state.text = "pending";
			FacebookAndroid.login();
			while(state.text=="pending") yield return new WaitForEndOfFrame();
		}

		isConnecting = false;
		if(state.text=="loggedin=1") Facebook.instance.graphRequest("me?fields=id",Handler_UID);
		else Connect_fail();
	}

	public IEnumerator Share_do (int p) {
		sharing = p;
		GameControl.status = LocaleSet.dir["connecting"];
		gc.StartCoroutine(gc.ScreenGet(11));

		Dictionary<string,string> parameters = new Dictionary<string, string>();
		// Values 0 and 1 share the game link; anything higher shares the trailer.
		if(p<=1) {
			parameters["link"]   = "http://game-host.example/Kiwi";
			parameters["name"]   = "Kiwi! the game";
			parameters["caption"]= LocaleSet.dir["message"];
		} else {
			parameters["link"]   = "http://youtu.be/usV9ghuRz94";
			parameters["name"]   = "Kiwi! the trailer";
			parameters["caption"]= LocaleSet.dir["message"];
		}

		FacebookAndroid.showDialog("feed",parameters);
		state.text = "pending";
		while(state.text=="pending") yield return new WaitForEndOfFrame();
		if(state.text=="dialog=1") Share_success();
		else Connect_fail();
	}

	public IEnumerator Disconnect_do () {
		// Clearing uid makes OnApplicationPause stop reconnecting. Logout runs after a two-second
		// delay.
		uid = null; 
		score_uid=null;
		gc.ResetData ();
		gc.StartCoroutine (gc.Reset());
		GameControl.output = LocaleSet.dir["disconnected"];
		gc.StartCoroutine(gc.ScreenGet(1));
		yield return new WaitForSeconds(2);
		FacebookAndroid.logout();
	}

	public IEnumerator Connect_success (object p) {
		uid     = p.ToString();
		WWW	   data = null;
		WWWForm form= null;
		GameControl.status = LocaleSet.dir["con_success"];
		gc.StartCoroutine(gc.ScreenGet(11));

		// A failed picture download keeps the previous image.
		data = new WWW("https://graph.facebook.com/"+uid+"/picture?width=200&height=200");
		yield return data;
		if(String.IsNullOrEmpty(data.error)) image = data.texture;

		// Sends the local settings so the backend can create the user. The item flags are sent
		// only when set.
		form = new WWWForm();
		form.AddField("uid"  ,uid);
		form.AddField("music",PlayerPrefs.GetInt   ("music"));
		form.AddField("sound",PlayerPrefs.GetInt   ("sound"));
		if(PlayerPrefs.HasKey("share1"))  form.AddField("share1" ,1);
		if(PlayerPrefs.HasKey("share2"))  form.AddField("share2" ,1);
		if(PlayerPrefs.HasKey("iMagnet")) form.AddField("iMagnet",1);
		if(PlayerPrefs.HasKey("i50"))     form.AddField("i50"    ,1);
		if(PlayerPrefs.HasKey("i100"))    form.AddField("i100"   ,1);
		if(PlayerPrefs.HasKey("i200"))    form.AddField("i200"   ,1);
		form.AddField("fruit" ,PlayerPrefs.GetInt   ("fruit"));
		form.AddField("paces" ,PlayerPrefs.GetInt   ("paces"));
		form.AddField("locale",PlayerPrefs.GetString("locale"));

		data = new WWW(url_load,form);
		yield return data;
		// A reply containing "error" counts as a failure, even if the request itself succeeded.
		if(!String.IsNullOrEmpty(data.error) || data.text.IndexOf("error")>=0) { Connect_fail(); yield break; }
		else if( data.text.IndexOf("user created")>=0) {
			PlayerPrefs.SetString("uid",uid);
			PlayerPrefs.Save();
		} else {
			// Fields by index: music, sound, share1, share2, iMagnet, i50, i100, i200, fruit,
			// paces, locale. A "0" flag deletes the local key.
			Array arr = data.text.Split("|"[0]);
			PlayerPrefs.SetString("uid"	  ,uid);
			PlayerPrefs.SetInt   ("music"  ,UnityBuiltins.parseInt(arr[0] as string));
			PlayerPrefs.SetInt   ("sound"  ,UnityBuiltins.parseInt(arr[1] as string));
			if(arr[2]as string!="0") PlayerPrefs.SetInt("share1"  ,1);
			else if(PlayerPrefs.HasKey("share1"))  PlayerPrefs.DeleteKey("share1");
			if(arr[3]as string!="0") PlayerPrefs.SetInt("share2"  ,1);
			else if(PlayerPrefs.HasKey("share2"))  PlayerPrefs.DeleteKey("share2");
			if(arr[4]as string!="0") PlayerPrefs.SetInt("iMagnet" ,1);
			else if(PlayerPrefs.HasKey("iMagnet")) PlayerPrefs.DeleteKey("iMagnet");
			if(arr[5]as string!="0") PlayerPrefs.SetInt("i50"     ,1);
			else if(PlayerPrefs.HasKey("i50"))     PlayerPrefs.DeleteKey("i50");
			if(arr[6]as string!="0") PlayerPrefs.SetInt("i100"    ,1);
			else if(PlayerPrefs.HasKey("i100"))    PlayerPrefs.DeleteKey("i100");
			if(arr[7]as string!="0") PlayerPrefs.SetInt("i200"    ,1);
			else if(PlayerPrefs.HasKey("i200"))    PlayerPrefs.DeleteKey("i200");
			PlayerPrefs.SetInt   ("fruit"  ,UnityBuiltins.parseInt(arr[8] as string));
			PlayerPrefs.SetInt   ("paces"  ,UnityBuiltins.parseInt(arr[9] as string));
			PlayerPrefs.SetString("locale" ,arr[10] as string);

			// Merges unsent local changes into the server values. Locale and other keys take the
			// queued value, but fruit and paces keep the larger one. With server paces 120, a
			// queued 150 wins; a queued 90 leaves 120.
			if(PlayerPrefs.HasKey(uid)) {
				String   s = PlayerPrefs.GetString(uid);
				arr = s.Split("|"[0]);
				Array key = (arr[0] as string).Split(","[0]);
				Array val = (arr[1] as string).Split(","[0]);
				for(int i=0; i<val.length; i++)  
						if(key[i] as string=="locale") 
						 		 PlayerPrefs.SetString(key[i] as string ,val[i] as string);
						else if(key[i] as string=="fruit" && 
								UnityBuiltins.parseInt(val[i] as string)>PlayerPrefs.GetInt("fruit")) 
						 		 PlayerPrefs.SetInt   (key[i] as string ,UnityBuiltins.parseInt(val[i] as string));
						else if(key[i] as string=="paces" && 
								UnityBuiltins.parseInt(val[i] as string)>PlayerPrefs.GetInt("paces")) 
							     PlayerPrefs.SetInt   (key[i] as string ,UnityBuiltins.parseInt(val[i] as string));
						else if(key[i] as string!="fruit" && key[i] as string!="paces") PlayerPrefs.SetInt(key[i] as string ,UnityBuiltins.parseInt(val[i] as string));
				// Rewrites the queue with the merged values, so the flush sends at least the
				// server's totals.
				for(int i=0; i<val.length; i++) val[i] = key[i] as string=="locale" ? PlayerPrefs.GetString("locale") : PlayerPrefs.GetInt(key[i] as string).ToString();
				PlayerPrefs.SetString(uid, key.Join(",")+"|"+val.Join(","));
				StartCoroutine(UpdateQue());
			}

			PlayerPrefs.Save();

			switch (PlayerPrefs.GetString("locale")) {
				case "EN": LocaleSet.toEN(); break;
				case "DA": LocaleSet.toDA(); break;
				case "DE": LocaleSet.toDE(); break;
				case "FR": LocaleSet.toFR(); break;
				case "ES": LocaleSet.toES(); break;
				}

			if(PlayerPrefs.HasKey("iMagnet")) gc.EnableMagnet ();
			else gc.StartCoroutine(gc.DisableMagnet ());

			AudioListener.volume = PlayerPrefs.GetInt("sound");
			if(PlayerPrefs.GetInt("music")>0) GameControl.source.Play();
			else GameControl.source.Stop();
			GameControl.accumulated_fruit = PlayerPrefs.GetInt("fruit");
			if(!bragging) gc.StartCoroutine(gc.Reset());
		}

		state.text = "pending";
		FriendsGet();
		// Waits for the friends result first, so the share dialog's own "pending" wait is not
		// ended by the friends handler. A reward share runs only if that reward key is not already
		// stored.
		if( (sharing>0 && !PlayerPrefs.HasKey("share"+sharing)) || bragging) 
			while(state.text=="pending") yield return new WaitForEndOfFrame();
		if(sharing>0 && !PlayerPrefs.HasKey("share"+sharing))       StartCoroutine(Share_do(sharing));
		else if(bragging)                      StartCoroutine(Share_do(0));
		else if(!ranking) gc.StartCoroutine(gc.ScreenGet(GameControl.screen_save));
	}

	public void Share_success () { 
		// Only reward shares grant 250 fruit and save the share flag; bragging (sharing 0) only
		// returns to the saved screen.
		if(sharing>0) {
			GameControl.source.PlayOneShot(gc.sounds[5]);
			GameControl.accumulated_fruit +=250;
			gc.SavePrefs("share"+sharing,1);
			gc.SavePrefs("fruit",GameControl.accumulated_fruit);
		}
		gc.StartCoroutine(gc.ScreenGet(GameControl.screen_save));
		sharing=0; bragging=false;
	}

	/// <summary>
	/// Resets every pending intent so a later successful connect does not replay a share or
	/// ranking.
	/// </summary>
	public void Connect_fail () { sharing=0; ranking=false; bragging=false; 
		GameControl.output = LocaleSet.dir["con_fail"];
		gc.StartCoroutine(gc.ScreenGet(1)); 
	}

	public IEnumerator UpdateUser (string v, string p) {
		while(working) yield return new WaitForEndOfFrame();
		working      = true;
		// While a queue exists, new values are added to it rather than sent alone, so they leave
		// in order with it. In that case working stays true until UpdateQue clears it.
		if(PlayerPrefs.HasKey(uid)) {
				AddToQue (v,p);
				StartCoroutine(UpdateQue()); 
		} else {
			WWW	   data = null;
			WWWForm form= null;

			form = new WWWForm();
			form.AddField("uid",PlayerPrefs.GetString("uid"));
			form.AddField("pack",v+"|"+p.ToString ());

			data= new WWW(url_update, form);
			yield return data;
			// A failed single update is queued for the next flush.
			if(!String.IsNullOrEmpty(data.error)) AddToQue(v,p);
			yield return new WaitForEndOfFrame();
			working      = false;
		}
	}

	public IEnumerator UpdateQue () {
		working      = true;
		uid          = PlayerPrefs.GetString("uid");
		WWW		 data = null;
		WWWForm  form = null;
		form = new WWWForm();
		form.AddField("uid",PlayerPrefs.GetString("uid"));
		form.AddField("pack",PlayerPrefs.GetString(uid));

		data= new WWW(url_update, form);
		yield return data;
		// The queue is deleted only after a successful post; on failure it is kept for the next
		// attempt.
		if(String.IsNullOrEmpty(data.error)) PlayerPrefs.DeleteKey(uid);
		working      = false;
	}

	/// <summary>
	/// Linear search for an exact string match; returns -1 if the key is absent.
	/// </summary>
	public int SearchKey (string p, Array a) {
		for(int i=0; i<a.length; i++)  if(a[i]as string==p) return i;
		return -1;
	}

	public void AddToQue (string v,string p) {
		uid          = PlayerPrefs.GetString("uid");
		if(PlayerPrefs.HasKey(uid)) {
			String   s = PlayerPrefs.GetString(uid);
			Array arr = s.Split("|"[0]);
			Array key = (arr[0] as string).Split(","[0]);
			Array val = (arr[1] as string).Split(","[0]);
			int j=SearchKey(v,key); 
			// An existing key is overwritten, so the queue holds only the latest value of each
			// key.
			if(j>=0) val[j]=p;
			else { key.Add(v); val.Add(p); }
			PlayerPrefs.SetString(uid,key.Join(",")+"|"+val.Join(","));
		} else PlayerPrefs.SetString(uid,v+"|"+p);
		PlayerPrefs.Save();
	}
}
