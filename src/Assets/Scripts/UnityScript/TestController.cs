/// <summary>
/// A test screen that drives a Facebook plugin through clickable 3D buttons and logs the results on
/// screen. On start it finds the camera tagged "Cam2D" and two child text meshes (a scrolling log
/// and a status line), then initializes the plugin. Each frame, a left click casts a ray from that
/// camera up to 20 units; hitting an object whose name begins with "btn_" plays its animation and
/// starts a login, logout, session check, graph request or feed dialog. While the button stays
/// down, vertical pointer movement scrolls the log. The graph callbacks append results or errors to
/// the log and set the status text, pulling ids out of the JSON-encoded response by string search.
/// </summary>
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
	/// <summary>
	/// Holds the pointer's y from the previous frame while dragging, so each frame moves the log by
	/// that frame's delta only.
	/// </summary>
	private float mdowny;
	private float movedownY;
	private float sensitivity = 0.1f;
	
	public virtual void Start()
	{
		cam = UnityEngine.GameObject.FindGameObjectWithTag("Cam2D").transform;
		paper = transform.FindChild("txt1");
		output = (UnityEngine.TextMesh)paper.GetComponent(typeof(UnityEngine.TextMesh));
		state = (UnityEngine.TextMesh)transform.FindChild("txt2").GetComponent(typeof(UnityEngine.TextMesh));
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
			if (UnityEngine.Physics.Raycast(ray, out hit, 20))
			{
				hitname = hit.collider.gameObject.name;
				// An index of 0 means the name starts with "btn_"; any other collider that is hit
				// is ignored.
				if (hitname.IndexOf("btn_") == 0)
				{
					hit.collider.animation.Play();
					if (hitname == "btn_login")
					{
						output.text += "\nLogin..";
						FacebookAndroid.login();
					}
					else if (hitname == "btn_logout")
					{
						output.text += "\nLogout..";
						FacebookAndroid.logout();
					}
					else if (hitname == "btn_valid")
					{
						bool valid = FacebookAndroid.isSessionValid();
						output.text += "\nIs Session Valid?:" + valid;
					}
					else if (hitname == "btn_uid")
					{
						output.text += "\nGet UID..";
						// The response or error arrives later through Handler_UID rather than
						// being returned here.
						Facebook.instance.graphRequest("me?fields=id", Handler_UID);
					}
					else if (hitname == "btn_friends")
					{
						output.text += "\nGet Friends..";
						Facebook.instance.graphRequest("me/friends", Handler_GetFriends);
					}
					else if (hitname == "btn_dialog")
					{
						output.text += "\nShow Post Dialog..";
						System.Collections.Generic.Dictionary<string, string> properties = new System.Collections.Generic.Dictionary<string, string>();
						properties["link"] = "http://kiwi-game.example/Kiwi";
						properties["name"] = "Kiwi! the game";
						properties["caption"] = "Play Kiwi! on Android, iOS, or the web!";
						FacebookAndroid.showDialog("feed", properties);
					}
				}
			}
		}
		else if (UnityEngine.Input.GetMouseButtonUp(0))
		{
			mdown = false;
		}
		if (mdown)
		{
			sensitivity = 0.01f;
			// Example: moving the pointer from y 300 to 320 gives 20 × 0.01 = 0.2, raising the log
			// by 0.2 units.
			movedownY = (UnityEngine.Input.mousePosition.y - mdowny) * sensitivity;
			UnityEngine.Vector3 position = paper.position;
			position.y = paper.position.y + movedownY;
			paper.position = position;
			// Storing the current y keeps the next frame's movement incremental instead of
			// cumulative.
			mdowny = UnityEngine.Input.mousePosition.y;
		}
	}
	
	public virtual void Handler_GetFriends(string error, object result)
	{
		if (error != null)
		{
			output.text += "\nGetFriendsError:" + error;
			state.text = "friends=0";
		}
		else
		{
			output.text += "\nGetFriendsSuccess!";
			string dataString = Prime31.Json.jsonEncode(result);
			int startIndex = 0;
			int endIndex = 0;
			// Splitting on '}' gives one piece per closing brace; the loop bound skips the last
			// piece, which follows the final brace.
			string[] list = dataString.Split('}');
			for (int i = 0; i < list.Length - 1; i++)
			{
				startIndex = list[i].IndexOf("{\"id\":\"");
				endIndex = list[i].IndexOf("\", \"name");
				if (startIndex >= 0 && endIndex >= 0)
				{
					// Seven is the length of the {"id":" prefix, so for {"id":"42", "name the
					// substring is 42.
					startIndex += 7;
					// Pieces that lack either marker stay unchanged and appear as they are in the
					// joined output.
					list[i] = list[i].Substring(startIndex, endIndex - startIndex);
				}
			}
			dataString = new UnityScript.Lang.Array(list).join(",");
			output.text += "\n" + dataString;
			state.text = "friends=1";
		}
	}
	
	public virtual void Handler_UID(string error, object result)
	{
		if (error != null)
		{
			output.text += "\nGetUIDError:" + error;
			state.text = "uid=0";
		}
		else
		{
			output.text += "\nGetUIDSuccess!";
			string dataString = Prime31.Json.jsonEncode(result);
			// Adding 3 skips the ":" sequence, so {"id":"42"} yields 42, taken up to the closing
			// "}.
			int startIndex = dataString.IndexOf("\":\"") + 3;
			int endIndex = dataString.IndexOf("\"}");
			dataString = dataString.Substring(startIndex, endIndex - startIndex);
			output.text += "\n" + dataString;
			state.text = "uid=1";
		}
	}
}
