/*
 * Sways a held gun's local transform each frame. Mouse input tilts the target rotation and shifts
 * the target position away from the starting local position. Both are eased with frame-rate-scaled
 * Slerp and Lerp. A movement bob from PlayerController's speed ratios is then added on top.
 */
using UnityEngine;

public class GunSway : MonoBehaviour
{
	[SerializeField] PlayerInput pInput = null;
	[SerializeField] PlayerController pCont = null;

	[Header("Sway Settings")]
	[SerializeField] float smooth;
	[SerializeField] float swayMultiplier;
	[SerializeField] float smoothTranslate;
	[SerializeField] float multiplierTranslate;
	[SerializeField] float moveMultiplier;
	[SerializeField] AnimationCurve animCurve;

	Vector3 originalPos;

	void Start()
	{
		// Captured once, so later changes to the rest position are not picked up.
		originalPos = transform.localPosition;
	}

	void Update()
	{
		Quaternion rotationX = Quaternion.AngleAxis(-pInput.MouseInput.y * swayMultiplier, Vector3.right);
		Quaternion rotationY = Quaternion.AngleAxis(pInput.MouseInput.x * swayMultiplier, Vector3.up);
		Quaternion targetRot = rotationX * rotationY;

		Vector3 targetPos = originalPos + (new Vector3(pInput.MouseInput.x, pInput.MouseInput.y, 0f) * multiplierTranslate);

		transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRot, smooth * Time.deltaTime);
		Vector3 lerpPos = Vector3.Lerp(transform.localPosition, targetPos, smoothTranslate * Time.deltaTime);
		// The curve reads the absolute ratio and is multiplied by the signed ratio, which keeps
		// the direction, and z gets half the strength. For example, SpeedRatioX −0.5, curve(0.5)
		// 0.8 and moveMultiplier 0.1 give an x offset of −0.04. The bob is written into
		// localPosition, so the next frame's Lerp starts from it.
		transform.localPosition = lerpPos + new Vector3(
			animCurve.Evaluate(Mathf.Abs(pCont.SpeedRatioX)) * pCont.SpeedRatioX * moveMultiplier, 0, animCurve.Evaluate(Mathf.Abs(pCont.SpeedRatioZ)) * pCont.SpeedRatioZ * moveMultiplier * 0.5f);
	}
}
