[System.Serializable]
public class TestController : UnityEngine.MonoBehaviour
{
	private UnityEngine.Transform paper;
	private UnityEngine.TextMesh output;
	private UnityEngine.TextMesh state;
	private UnityEngine.Transform cam;
	private UnityEngine.Ray ray;
	private UnityEngine.RaycastHit hit;
	private string hitname;
	private bool mdown;
	private float mdowny;
	private float movedownY;
	private float sensitivity;
	
	public TestController()
	{
		sensitivity = 0.1f;
	}
	
	public virtual void Start()
	{
		cam = UnityEngine.GameObject.FindGameObjectWithTag("Cam2D").transform;
		paper = transform.FindChild("txt1");
		output = ((UnityEngine.TextMesh)(((UnityEngine.Component)(paper)).GetComponent(typeof(UnityEngine.TextMesh))));
		state = ((UnityEngine.TextMesh)(((UnityEngine.Component)(transform.FindChild("txt2"))).GetComponent(typeof(UnityEngine.TextMesh))));
		state.text = "pending";
		output.text = "Initialize Facebook..";
		FacebookAndroid.init(false);
	}
	
	public virtual void Update()
	{
		if (UnityEngine.Input.GetMouseButtonDown(0))
		{
			ray = cam.camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
			mdown = true;
			mdowny = UnityEngine.Input.mousePosition.y;
			if (UnityEngine.Physics.Raycast(ray, out hit, (float)20))
			{
				hitname = ((UnityEngine.Object)(hit.collider.gameObject)).name.ToString();
				if (hitname.IndexOf("btn_") == 0)
				{
					hit.collider.animation.Play();
					string buttonName = hitname;
					if (buttonName == ("btn_login"))
					{
						output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nLogin..");
						FacebookAndroid.login();
					}
					else if (buttonName == ("btn_logout"))
					{
						output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nLogout..");
						FacebookAndroid.logout();
					}
					else if (buttonName == ("btn_valid"))
					{
						bool valid;
						valid = FacebookAndroid.isSessionValid();
						output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, Boo.Lang.Runtime.RuntimeServices.op_Addition("\nIs Session Valid?:", valid));
					}
					else if (buttonName == ("btn_uid"))
					{
						output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nGet UID..");
						Facebook.instance.graphRequest("me?fields=id", new System.Action<string, object>(Handler_UID));
					}
					else if (buttonName == ("btn_friends"))
					{
						output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nGet Friends..");
						Facebook.instance.graphRequest("me/friends", new System.Action<string, object>(Handler_GetFriends));
					}
					else if (buttonName == ("btn_dialog"))
					{
						output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nShow Post Dialog..");
						System.Collections.Generic.Dictionary<string, string> properties;
						properties = new System.Collections.Generic.Dictionary<string, string>();
						properties["link"] = "http://kiwi-game.example/Kiwi";
						properties["name"] = "Kiwi! the game";
						properties["caption"] = "Play Kiwi! on Android, iOS, or the web!";
						FacebookAndroid.showDialog("feed", properties);
					}
				}
			}
		}
		else
		{
			if (UnityEngine.Input.GetMouseButtonUp(0))
			{
				mdown = false;
			}
		}
		if (mdown == true)
		{
			sensitivity = 0.01f;
			movedownY = (UnityEngine.Input.mousePosition.y - mdowny) * sensitivity;
			float newY;
			newY = paper.position.y + movedownY;
			UnityEngine.Vector3 position;
			position = paper.position;
			position.y = newY;
			paper.position = position;
			mdowny = UnityEngine.Input.mousePosition.y;
		}
	}
	
	public virtual void Handler_GetFriends(string error, object result)
	{
		if (error != null)
		{
			output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, Boo.Lang.Runtime.RuntimeServices.op_Addition("\nGetFriendsError:", error));
			state.text = "friends=0";
		}
		else
		{
			output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nGetFriendsSuccess!");
			string dataring;
			dataring = Prime31.Json.jsonEncode(result);
			int startIndex;
			startIndex = 0;
			int endIndex;
			endIndex = 0;
			string[] list;
			list = dataring.Split(new char[] { "}, {"[0] });
			for (int i = 0; i < list.Length - 1; i++)
			{
				startIndex = list[i].IndexOf("{\"id\":\"");
				endIndex = list[i].IndexOf("\", \"name");
				if (startIndex >= 0 && endIndex >= 0)
				{
					startIndex += 7;
					list[i] = list[i].Substring(startIndex, endIndex - startIndex);
				}
			}
			dataring = new UnityScript.Lang.Array(((System.Collections.IEnumerable)(list))).join(",");
			output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, Boo.Lang.Runtime.RuntimeServices.op_Addition("\n", dataring));
			state.text = "friends=1";
		}
	}
	
	public virtual void Handler_UID(string error, object result)
	{
		if (error != null)
		{
			output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, Boo.Lang.Runtime.RuntimeServices.op_Addition("\nGetUIDError:", error));
			state.text = "uid=0";
		}
		else
		{
			output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, "\nGetUIDSuccess!");
			string dataring;
			dataring = Prime31.Json.jsonEncode(result);
			int startIndex;
			startIndex = dataring.IndexOf("\":\"") + 3;
			int endIndex;
			endIndex = dataring.IndexOf("\"}");
			dataring = dataring.Substring(startIndex, endIndex - startIndex);
			output.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(output.text, Boo.Lang.Runtime.RuntimeServices.op_Addition("\n", dataring));
			state.text = "uid=1";
		}
	}
}
