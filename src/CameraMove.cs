/*
 * LateUpdateCamera places the camera in one of two modes. It either eases toward a target
 * transform, or follows an object from an offset with smoothing, optional hover, look-at pitch and
 * horizontal limits found from two marker objects. TransformTo and Follow each clear the other
 * mode's target, Reset returns to the stored base pose, and freeze stops all movement. Shake rolls
 * the camera with a decaying sine in a coroutine.
 */
using System.Collections;
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	public GameObject follow;
	public Transform transformTo;
	public GameObject maxLeft;
	public GameObject maxRight;
	private float transformTimer;
	private float transformSpeedFactor;
	private float zoom;
	private float camY;
	private float camZ;
	private float initFOV;
	private float moveX;
	private float angleY;
	public Vector3 basePos;
	public Quaternion orgRotation;
	public bool hover;
	public bool freeze;
	public float lerpFactor;
	public bool doLookat;
	private float maxXLeft;
	private float maxXRight;

	private void Awake()
	{
		orgRotation = base.transform.rotation;
		lerpFactor = 1f;
	}

	private void Start()
	{
		initFOV = GetComponent<Camera>().fieldOfView;
	}

	public float getMoveX()
	{
		return moveX;
	}

	public void Reset()
	{
		follow = null;
		transformTo = null;
		base.transform.position = basePos;
		base.transform.rotation = orgRotation;
		doLookat = false;
	}

	public void TransformTo(Transform transformToCam, float initTimer = 0f, float speedFactor = 1f)
	{
		transformTo = transformToCam;
		transformTimer = initTimer;
		transformSpeedFactor = speedFactor;
		follow = null;
		doLookat = false;
		// The timer is the lerp fraction and only grows by multiplication, so a start at zero
		// would never move; it is floored at 0.01.
		if (transformTimer < 0.01f)
		{
			transformTimer = 0.01f;
		}
	}

	public void Follow(GameObject go, float zoomIn, float moveCamX, float camHeight, float camDistance, float camAngleY = 0f)
	{
		follow = go;
		zoom = zoomIn;
		camY = camHeight;
		camZ = camDistance;
		moveX = moveCamX;
		angleY = camAngleY;
		transformTo = null;
		hover = false;
		GetComponent<Camera>().fieldOfView = initFOV - zoomIn * 2f;
	}

	public void LateUpdateCamera()
	{
		if (freeze)
		{
			return;
		}
		float frameFactor = Game.deltaTimeFactor;
		if (transformTo != null)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, transformTo.position, transformTimer);
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, transformTo.rotation, transformTimer);
			// The fraction grows geometrically, e.g. 0.01 → 0.0117 → 0.0137 at both factors 1. The
			// move speeds up until the clamped lerp fraction reaches 1 and the camera sits on the
			// target.
			transformTimer *= 1.1721023f * transformSpeedFactor * frameFactor;
			return;
		}
		if (follow != null)
		{
			Vector3 position = base.transform.position;
			base.transform.position = follow.transform.position;
			base.transform.Translate(Vector3.right * moveX, Space.World);
			base.transform.Translate(Vector3.up * camY);
			base.transform.Translate(Vector3.forward * camZ);
			Vector3 newPos = base.transform.position;
			// Zoom also lowers the camera by up to 8 units: zoom 2 drops it by 4.
			newPos.y += Mathf.Clamp(0f - zoom, -4f, 4f) * 2f;
			if (newPos.y < follow.transform.position.y + 0.5f)
			{
				newPos.y = follow.transform.position.y + 0.5f;
			}
			// Smoothing starts from last frame's position, because the transform was moved onto
			// the follow target to build newPos; at lerpFactor 1 it covers 10% per frame.
			newPos = Vector3.Lerp(position, newPos, 0.1f * lerpFactor * frameFactor);
			base.transform.position = newPos;
			if (hover)
			{
				base.transform.position += new Vector3(Mathf.Sin(Time.timeSinceLevelLoad * 0.7f) * 0.1f, 0f, Mathf.Sin(Time.timeSinceLevelLoad * 0.4f) * 0.3f);
			}
			Vector3 eulerAngles = orgRotation.eulerAngles;
			eulerAngles.y = angleY;
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(eulerAngles), 0.08f * lerpFactor * frameFactor);
			if (doLookat)
			{
				Quaternion rotation = base.transform.rotation;
				base.transform.LookAt(follow.transform);
				Vector3 lookAngles = base.transform.rotation.eulerAngles;
				base.transform.rotation = Quaternion.Euler(lookAngles.x, rotation.eulerAngles.y, rotation.eulerAngles.z);
			}
			// When the left marker lies right of the screen's left edge, the previous camera x
			// becomes a limit that the camera can't pass, and likewise on the right. A limit is
			// cleared once the camera crosses to the other side of x = 0, and 0 means no limit.
			Vector3 screenPos = GetComponent<Camera>().WorldToScreenPoint(maxLeft.transform.position);
			if (screenPos.x > 0f)
			{
				maxXLeft = position.x;
			}
			screenPos = GetComponent<Camera>().WorldToScreenPoint(maxRight.transform.position);
			if (screenPos.x < Screen.width)
			{
				maxXRight = position.x;
			}
			if (maxXLeft != 0f && base.transform.position.x < maxXLeft)
			{
				base.transform.SetX(maxXLeft);
			}
			if (maxXRight != 0f && base.transform.position.x > maxXRight)
			{
				base.transform.SetX(maxXRight);
			}
			if (base.transform.position.x > 0f)
			{
				maxXLeft = 0f;
			}
			if (base.transform.position.x < 0f)
			{
				maxXRight = 0f;
			}
		}
	}

	public void Shake(float duration)
	{
		StartCoroutine(ShakeCoRoutine(duration));
	}

	public IEnumerator ShakeCoRoutine(float duration)
	{
		float startRoll = base.transform.rotation.eulerAngles.z;
		float phase = 0f;
		float timeLeft;
		// The roll amplitude starts at 3 degrees and falls linearly to 0, e.g. 1.5 halfway
		// through; the original roll is restored afterwards.
		for (timeLeft = duration; timeLeft > 0f; timeLeft -= Game.deltaTime)
		{
			phase += 0.5f * Game.deltaTimeFactor;
			base.transform.rotation = Quaternion.Euler(base.transform.rotation.eulerAngles.x, base.transform.rotation.eulerAngles.y, Mathf.Sin(phase) * (3f * timeLeft / duration));
			yield return null;
		}
		base.transform.rotation = Quaternion.Euler(base.transform.rotation.eulerAngles.x, base.transform.rotation.eulerAngles.y, startRoll);
	}
}
