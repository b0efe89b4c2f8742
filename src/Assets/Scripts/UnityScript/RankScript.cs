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
		string[] arr = tr.name.Split(new char[]{"_"[0]});
		((TextMesh)tr.FindChild("txt_rank").GetComponent(typeof(TextMesh))).text = arr[0] as string;
		((TextMesh)tr.FindChild("txt").GetComponent(typeof(TextMesh))).text = "loading..";
		WWW fbimage = new WWW("https://graph.facebook.com/" + (object)arr[2] + "/picture?width=140&height=140");
		WWW fbname = new WWW("https://graph.facebook.com/" + (object)arr[2] + "?fields=name");
		yield return fbimage;
		if (string.IsNullOrEmpty(fbimage.error))
		{
			((UnityEngine.Component)tr.FindChild("img")).renderer.material.mainTexture = fbimage.texture;
		}
		yield return fbname;
		if (!string.IsNullOrEmpty(fbname.error))
		{
			((TextMesh)tr.FindChild("txt").GetComponent(typeof(TextMesh))).text = (string)"error";
		}
		else
		{
			String fbNameStr = null;
			String[] str = fbname.text.Split(new char[]{"\""[0]});
			
			if ((str[3] as string).Length > 16)
			{
				str = (str[3] as string).Split(new char[]{" "[0]});
				object obj = str[0];
				fbNameStr = (System.String)obj;
			}
			else
			{
				object obj = str[3];
				fbNameStr = (System.String)obj;
			}
			((TextMesh)tr.FindChild("txt").GetComponent(typeof(TextMesh))).text = fbNameStr + "\n" + arr[1] + " " + LocaleSet.dir["points"];
		}
		yield break;
	}
}
