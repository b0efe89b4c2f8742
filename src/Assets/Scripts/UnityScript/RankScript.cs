/*
 * Fills one leaderboard row from its GameObject name, split on '_' into rank, score and a Facebook
 * user id. After one frame it shows the rank, then requests the user's picture and name from the
 * Graph API. It displays the name together with the score and LocaleSet.dir["points"].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RankScript : MonoBehaviour
{
	private GameControl gc;
	private Transform tr;
	
	public virtual IEnumerator Start()
	{
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		tr = transform;
		yield return typeof(WaitForEndOfFrame);
		// For example, "3_1250_123" gives rank 3, score 1250 and id 123; a name with fewer than
		// three parts throws.
		string[] arr = tr.name.Split('_');
		((TextMesh)tr.FindChild("txt_rank").GetComponent(typeof(TextMesh))).text = arr[0];
		((TextMesh)tr.FindChild("txt").GetComponent(typeof(TextMesh))).text = "loading..";
		WWW fbimage = new WWW("https://graph.facebook.com/" + arr[2] + "/picture?width=140&height=140");
		WWW fbname = new WWW("https://graph.facebook.com/" + arr[2] + "?fields=name");
		yield return fbimage;
		if (string.IsNullOrEmpty(fbimage.error))
		{
			tr.FindChild("img").renderer.material.mainTexture = fbimage.texture;
		}
		yield return fbname;
		if (!string.IsNullOrEmpty(fbname.error))
		{
			((TextMesh)tr.FindChild("txt").GetComponent(typeof(TextMesh))).text = "error";
		}
		else
		{
			String fbNameStr = null;
			String[] str = fbname.text.Split('"');
			
			// Names longer than 16 characters are cut to their first word.
			if (str[3].Length > 16)
			{
				str = str[3].Split(' ');
				fbNameStr = str[0];
			}
			else
			{
				fbNameStr = str[3];
			}
			((TextMesh)tr.FindChild("txt").GetComponent(typeof(TextMesh))).text = fbNameStr + "\n" + arr[1] + " " + LocaleSet.dir["points"];
		}
	}
}
