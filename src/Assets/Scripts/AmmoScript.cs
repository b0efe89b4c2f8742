/// <summary>
/// Runs a single reusable projectile that rests hidden at z -60 until Fire launches it from the
/// kiwi's position. The Fire coroutine moves it forward every unpaused frame until it passes z 50
/// or hits something. OnTriggerEnter then plays the impact sound and burst, moves the hit object to
/// z -24, and parks the projectile again. The isActive flag and the collider, light and particle
/// switches are shared by all three methods and always change together.
/// </summary>
[System.Serializable]
public class AmmoScript : UnityEngine.MonoBehaviour
{
    private GameControl gc;
    private UnityEngine.Transform tr;
    private UnityEngine.Light li;
    private UnityEngine.ParticleSystem pa;
    private UnityEngine.CapsuleCollider co;
    private bool isActive;

    public virtual void Start()
    {
        this.gc = (GameControl) UnityEngine.GameObject.FindGameObjectWithTag("GameController").GetComponent(typeof(GameControl));
        this.tr = this.transform;
        this.pa = (UnityEngine.ParticleSystem) this.tr.GetComponent(typeof(UnityEngine.ParticleSystem));
        this.co = (UnityEngine.CapsuleCollider) this.collider;
        this.li = (UnityEngine.Light) this.tr.GetComponentInChildren(typeof(UnityEngine.Light));
        // The shot starts unlit and unable to collide, parked at z -60, the same resting spot used
        // whenever a shot ends.
        this.li.enabled = false;
        this.co.enabled = false;
        UnityEngine.Vector3 vector = this.tr.position;
        vector.z = -60;
        this.tr.position = vector;
    }

    public virtual System.Collections.IEnumerator Fire()
    {
        // Firing while a shot is still in flight first switches the old shot off, then waits a
        // frame before reusing the same object.
        if (this.isActive)
        {
            this.isActive = false;
            this.co.enabled = false;
            this.li.enabled = false;
            this.pa.Stop();
            yield return typeof(UnityEngine.WaitForEndOfFrame);
        }
        this.tr.position = GameControl.kiwi.position;
        this.co.enabled = true;
        GameControl.source.PlayOneShot(this.gc.sounds[3]);
        // Effect 2 is parented to the shot before its Burst, so the flash starts at the projectile
        // and moves with it.
        this.gc.effects[2].parent = this.tr;
        this.gc.effects[2].gameObject.SendMessage("Burst", this.tr.position, UnityEngine.SendMessageOptions.DontRequireReceiver);
        this.li.enabled = true;
        this.pa.Play();
        this.isActive = true;
        while (this.isActive)
        {
            // While paused, the shot holds its position and checks again each frame.
            while (GameControl.pause)
            {
                yield return typeof(UnityEngine.WaitForEndOfFrame);
            }
            if (GameControl.isAccelerating)
            {
                UnityEngine.Vector3 vector = this.tr.position;
                // The step is 1 plus the current speed, for example 1.5 units per frame with mov
                // 0.5, so from z 0 it passes 50 on the 34th frame.
                vector.z = this.tr.position.z + (1 + GameControl.mov2);
                this.tr.position = vector;
            }
            else
            {
                UnityEngine.Vector3 vector = this.tr.position;
                vector.z = this.tr.position.z + (1 + GameControl.mov);
                this.tr.position = vector;
            }
            // Beyond z 50 the shot is disarmed and parked, which ends the loop.
            if (this.tr.position.z > 50)
            {
                this.isActive = false;
                this.co.enabled = false;
                this.li.enabled = false;
                this.pa.Stop();
                UnityEngine.Vector3 vector = this.tr.position;
                vector.z = -60;
                this.tr.position = vector;
            }
            yield return typeof(UnityEngine.WaitForEndOfFrame);
        }
    }

    public virtual System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider hit)
    {
        while (GameControl.pause)
        {
            yield return typeof(UnityEngine.WaitForEndOfFrame);
        }
        GameControl.source.PlayOneShot(this.gc.sounds[4]);
        this.gc.effects[3].parent = hit.transform.parent;
        this.gc.effects[3].gameObject.SendMessage("Burst", this.tr.position, UnityEngine.SendMessageOptions.DontRequireReceiver);
        UnityEngine.Vector3 hitPosition = hit.transform.position;
        // The hit object is pushed to z -24. Clearing isActive below also stops a running Fire
        // loop at its next check.
        hitPosition.z = -24;
        hit.transform.position = hitPosition;
        this.isActive = false;
        this.co.enabled = false;
        this.li.enabled = false;
        this.pa.Stop();
        UnityEngine.Vector3 vector = this.tr.position;
        vector.z = -60;
        this.tr.position = vector;
    }
}
