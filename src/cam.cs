using UnityEngine;

/// <summary>
/// Keeps the camera behind and above carObj, facing its way.
/// </summary>
public class cam : MonoBehaviour
{
	public GameObject carObj;
	public float distance = 6;
	public float height = 3;

	void LateUpdate ()
	{
		if (carObj == null)
		{
			return;
		}
		transform.position = carObj.transform.position - carObj.transform.forward * distance + Vector3.up * height;
		transform.rotation = carObj.transform.rotation;
	}
}
