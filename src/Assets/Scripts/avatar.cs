/*
 * Downloads a 140-pixel profile picture for the id in the object's name and, without an error,
 * puts it on child box's material.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class avatar : MonoBehaviour
{
	   public IEnumerator Start()
	   {
			   var url = "https://graph.facebook.com/" + transform.name + "/picture?width=140&height=140";
			   var data=new WWW(url);
			   yield return data;
			   if (string.IsNullOrEmpty(data.error))
					   transform.FindChild("box").renderer.material.mainTexture=data.texture;
	   }
}
