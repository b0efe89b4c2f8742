/*
 * Drives the player character. Start finds the controller and the child parts, then Reset puts the
 * body at rest at local position (0,34,-6). On trigger contact, objects whose names begin with
 * "fruit" are sent Magnet, and names containing "cloud" are ignored. Every other contact is an
 * obstacle: it either uses up the shield or starts the crash and GameOver. Fly and ShieldOn are
 * coroutines that animate the shared GameControl.posyKiwi and the shield light.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class KiwiScript : MonoBehaviour
{
	private GameControl gc;
	private Light li;
	private ParticleSystem trail;
	private GameObject shadow;
	/// <summary>
	/// Reassigned by each Start, so it holds the shield of the last instance started.
	/// </summary>
	[NonSerialized]
	public static GameObject shield;
	/// <summary>
	/// True while Fly runs; clearing it, as Reset does, ends Fly's loops at their next check.
	/// </summary>
	[NonSerialized]
	public static bool flying;
	private Vector3 pos;
	
	public virtual void Start()
	{
		gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
		trail = (ParticleSystem)transform.FindChild("trail").GetComponent(typeof(ParticleSystem));
		shadow = transform.FindChild("shadow").gameObject;
		shield = transform.FindChild("shield").gameObject;
		li = (Light)shield.GetComponent(typeof(Light));
		// Starts as a trigger so contacts only raise OnTriggerEnter; the crash branch turns this
		// off so the body can collide.
		collider.isTrigger = true;
		Reset();
	}
	
	public virtual void Reset()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.Sleep();
		rigidbody.useGravity = false;
		transform.localPosition = new Vector3(0, 34, -6);
		transform.localEulerAngles = Vector3.zero;
		shadow.active = true;
		shield.active = false;
		flying = false;
	}
	
	public virtual void OnTriggerEnter(Collider co)
	{
		if (!GameControl.pause)
		{
			if (co.name.IndexOf("fruit") == 0)
			{
				co.gameObject.SendMessage("Magnet", SendMessageOptions.DontRequireReceiver);
			}
			else if (co.name.IndexOf("cloud") < 0)
			{
				if (shield.active)
				{
					GameControl.source.PlayOneShot(gc.sounds[1]);
					gc.effects[1].gameObject.SendMessage("Burst", transform.position, SendMessageOptions.DontRequireReceiver);
					GameControl.source.PlayOneShot(gc.sounds[4]);
					gc.effects[3].parent = co.transform.parent;
					gc.effects[3].gameObject.SendMessage("Burst", transform.position, SendMessageOptions.DontRequireReceiver);
					// A shielded hit moves the obstacle to z -24 instead of ending the game.
					Vector3 vector = co.transform.position;
					vector.z = -24;
					co.transform.position = vector;
					shield.active = false;
				}
				else
				{
					co.animation.Play();
					shadow.active = false;
					pos = transform.position;
					gc.StartCoroutine_Auto(gc.GameOver(pos));
					collider.isTrigger = false;
					rigidbody.useGravity = true;
					// The explosion centre is offset (+1,-1,+1) from the kiwi, so force 300 within
					// radius 4 pushes it toward -x, up and -z.
					pos.z = pos.z + 1;
					pos.y = pos.y - 1;
					pos.x = pos.x + 1;
					rigidbody.AddExplosionForce(300, pos, 4, 1);
					trail.Stop();
				}
			}
		}
	}
	
	public virtual void Speed()
	{
		GameControl.source.PlayOneShot(gc.sounds[6]);
		gc.effects[5].gameObject.SendMessage("Burst", transform.position, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual IEnumerator Fly()
	{
		gc.StartCoroutine_Auto(gc.ColorFade(Color.red));
		GameControl.source.PlayOneShot(gc.sounds[6]);
		gc.effects[6].gameObject.SendMessage("Burst", transform.position, SendMessageOptions.DontRequireReceiver);
		trail.Play();
		flying = true;
		// Lerping toward 40.1 rather than 40 lets the value actually pass 40; at 60 fps each frame
		// closes about 13% of the gap.
		while (GameControl.posyKiwi < 40 && flying)
		{
			while (GameControl.pause)
			{
				yield return typeof(WaitForEndOfFrame);
			}
			GameControl.posyKiwi = Mathf.Lerp(GameControl.posyKiwi, 40.1f, 8 * Time.deltaTime);
			yield return typeof(WaitForEndOfFrame);
		}
		while (GameControl.posyKiwi > 34 && flying)
		{
			while (GameControl.pause)
			{
				yield return typeof(WaitForEndOfFrame);
			}
			// Falls at 0.75 units per second toward 33.9, so the descent from 40 to 34 takes about
			// 8 seconds; a target below 34 lets the loop end.
			GameControl.posyKiwi = Mathf.MoveTowards(GameControl.posyKiwi, 33.9f, 0.75f * Time.deltaTime);
			if (GameControl.posyKiwi < 36 && trail.isPlaying)
			{
				trail.Stop();
			}
			yield return typeof(WaitForEndOfFrame);
		}
		GameControl.posyKiwi = 34;
		trail.Stop();
		flying = false;
	}
	
	public virtual IEnumerator ShieldOn()
	{
		gc.StartCoroutine_Auto(gc.ColorFade(Color.blue));
		GameControl.source.PlayOneShot(gc.sounds[7]);
		shield.active = true;
		li.intensity = 0;
		gc.effects[0].gameObject.SendMessage("Burst", transform.position, SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.2f);
		// Intensity rises by 0.4 per frame to 4 in about 10 frames, then falls by 0.2 per frame
		// until it is at most 0.7, ending near 0.6.
		while (li.intensity < 4)
		{
			li.intensity = li.intensity + 0.4f;
			yield return typeof(WaitForEndOfFrame);
		}
		while (li.intensity > 0.7f)
		{
			li.intensity = li.intensity - 0.2f;
			yield return typeof(WaitForEndOfFrame);
		}
	}
}
