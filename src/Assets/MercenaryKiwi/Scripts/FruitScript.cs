/*
 * Pulls a fruit toward the player and hands it to GameControl once it arrives. Start must run
 * before Magnet, which uses the cached player, controller and collider. The collider's enabled
 * flag guards against a second pull and ends the loop.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class FruitScript : MonoBehaviour {

private Transform kiwi;
private GameControl gc;
private Transform tr;
private SphereCollider co;
private int effect;
private Vector3 pos;

public void Start () {
    kiwi = GameObject.FindGameObjectWithTag("Player").transform;
    gc = (GameControl)GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
    tr = transform;
    co = (SphereCollider)collider;
    // IndexOf > 0 matches only a colour word past the start of the name; otherwise effect stays 0.
    if (name.IndexOf("blue") > 0) {
        effect = 4;
    } else if (name.IndexOf("green") > 0) {
        effect = 5;
    } else if (name.IndexOf("purple") > 0) {
        effect = 6;
    }
}

public IEnumerator Magnet() {
    if (co.enabled) {
        co.enabled = false;
        tr.parent = gc.transform;
        while (!co.enabled) {
            while (GameControl.pause) yield return typeof(WaitForEndOfFrame);
            pos = kiwi.position;
            pos.y--;
            tr.position = Vector3.Lerp(tr.position, pos, 6 * Time.deltaTime);
            // Casting to Vector2 drops z, so only x and y distance count.
            if (Vector2.Distance(tr.position, pos) < 0.5f) {
                gc.CollectFruit(pos, effect);
                Vector3 v = tr.position;
                v.z = -50;
                tr.position = v;
                yield return typeof(WaitForEndOfFrame);
                // Re-enabling the collider after one frame off-screen ends the loop.
                co.enabled = true;
            }
        yield return typeof(WaitForEndOfFrame);
        }
        if (effect == 0) GameControl.fruit_avail++;
    }
}

}
