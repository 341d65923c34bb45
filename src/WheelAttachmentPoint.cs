using UnityEngine;

/// <summary>
/// On each wheel: the axis the wheel spins about.
/// </summary>
public class WheelAttachmentPoint : MonoBehaviour {

	public Vector3 rotation = Vector3.right;
}
