/// <summary>
/// Hides the child mesh named off at start; each Toggle call flips its visibility.
/// </summary>
[System.Serializable]
public class ToggleBTN : UnityEngine.MonoBehaviour
{
	private UnityEngine.MeshRenderer off;
	
	public virtual void Start()
	{
		off = (UnityEngine.MeshRenderer)transform.FindChild("off").renderer;
		off.enabled = false;
	}
	
	public virtual void Toggle()
	{
		off.enabled = !off.enabled;
	}
}
