/*
 * Writes GameControl.status, passed through GameControl.FormatString with 25, into the first
 * TextMesh found on this object or its children.
 */
using UnityEngine;

[System.Serializable]
public class scr_status : MonoBehaviour {

	private GameControl gc;
	private TextMesh txt;

	// Use this for initialization
	public void Start () {
	
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		txt = (TextMesh) transform.GetComponentInChildren(typeof(TextMesh));
		txt.text = GameControl.FormatString(GameControl.status,25);
	
	}
}
