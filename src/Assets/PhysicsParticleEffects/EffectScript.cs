/*
 * Moves a particle effect to a point, replays it from the start and fades any attached light.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class EffectScript : MonoBehaviour {

private Light li;

public void Start () {
    if (light) li = light;
}

public IEnumerator Burst (Vector3 p) {
    transform.position = p;
    particleSystem.Stop();
    particleSystem.Play();
    if (li) {
        li.intensity = 2;
        while (li.intensity > 0.1f) {
            // Each frame removes a share of the remaining intensity, so the fade slows until it
            // drops below 0.1.
            li.intensity = Mathf.Lerp(li.intensity, 0, Time.deltaTime * 2);
            yield return typeof(WaitForEndOfFrame);
        }
        li.intensity = 0;
    }
}
}
