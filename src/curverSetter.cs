using UnityEngine;

/// <summary>
/// Holds the world's bend and hands it to the renderer each frame as the global shader vector
/// _Curve. A target is approached by speed units a second.
/// </summary>
public class curverSetter : MonoBehaviour {

	public Vector3 curve;
	public float speed = 0.5f;
	Vector3 target;
	bool isChanging = false;

	/// <summary>
	/// Sets the bend at once; a target that the bend has not reached, or has left, is approached
	/// from there.
	/// </summary>
	public void SetCurve(Vector3 c)
	{
		curve = c;
		isChanging = curve != target;
	}

	public void SetTarget(Vector3 t)
	{
		target = t;
		isChanging = true;
	}

	/// <summary>
	/// Ignored while an earlier target is still being approached.
	/// </summary>
	public void SetInitTargetIfCanChange(Vector3 t)
	{
		if(!isChanging)
		{
			SetTarget(t);
		}
	}

	void Update () {
		if(isChanging)
		{
			curve = Vector3.MoveTowards(curve, target, speed * Time.deltaTime);
			isChanging = curve != target;
		}
		Shader.SetGlobalVector("_Curve", curve);
	}
}
