/*
 * Moves the match ball on a Rigidbody. Each kick method turns a target point and a power into a
 * launch velocity and passes it to SetAcceleration, which clears the flight flags and rebuilds a
 * one-second trajectory preview. FixedUpdate is skipped in playback; otherwise it either pulls the
 * ball toward a held position or lets physics fly it, while adding spin, tinting the trail by
 * speed and noting the goal-line crossing. Collision callbacks play sounds, set hitPole and
 * bounce, and damp hard lawn bounces.
 */
using UnityEngine;
public class Ball : MonoBehaviour
{
	public const int PREV_STEPS = 60;
	public float speed;
	public float flyTime;
	/// <summary>
	/// A non-zero value means the ball is held and FixedUpdate pulls it here; Vector3.zero means
	/// free flight.
	/// </summary>
	public Vector3 fixedPos;
	/// <summary>
	/// A non-zero value pins a held ball at this height and makes it kinematic.
	/// </summary>
	public float fixedHeight;
	public Vector3 pos3dPrev;
	public Vector3 posOverGoalLine;
	public Vector3 dir;
	public bool hitPole;
	public bool bounce;
	public Vector2 accPrev;
	public bool hideTrail;
	public Transform shadow1;
	public ParticleSystem grasParticle;
	private Rigidbody rigid;
	private Color trailTargetColor;
	public const float HardShot = 50f;
	public Vector3[] preview;
	[Header("Audio Clips")]
	public AudioClip audioClipBallKick;
	public AudioClip audioClipBallBounce;
	public AudioClip audioClipBallPole;
	public AudioClip audioClipBallFence;
	public AudioClip audioClipBallStop;
	public AudioClip audioClipBallNet;
	public float x
	{
		get
		{
			return base.transform.position.x;
		}
		set
		{
			base.transform.position = new Vector3(value, base.transform.position.y, base.transform.position.z);
		}
	}

	public float y
	{
		get
		{
			return base.transform.position.y;
		}
		set
		{
			base.transform.position = new Vector3(base.transform.position.x, value, base.transform.position.z);
		}
	}

	public float z
	{
		get
		{
			return base.transform.position.z;
		}
		set
		{
			base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, value);
		}
	}

	/// <summary>
	/// These three properties read and write the Rigidbody velocity, not an acceleration.
	/// </summary>
	public float accX
	{
		get
		{
			return rigid.velocity.x;
		}
		set
		{
			rigid.velocity = new Vector3(value, rigid.velocity.y, rigid.velocity.z);
		}
	}

	public float accY
	{
		get
		{
			return rigid.velocity.y;
		}
		set
		{
			rigid.velocity = new Vector3(rigid.velocity.x, value, rigid.velocity.z);
		}
	}

	public float accZ
	{
		get
		{
			return rigid.velocity.z;
		}
		set
		{
			rigid.velocity = new Vector3(rigid.velocity.x, rigid.velocity.y, value);
		}
	}

	private void Awake()
	{
		preview = new Vector3[PREV_STEPS];
		game = Global.global.game;
		pp = GameEngineSingleton<GameProfile>.Instance;
		rigid = GetComponent<Rigidbody>();
		rigid.maxAngularVelocity = 20f;
		shadowRot1 = shadow1.rotation;
		ballMaterial.mainTexture = ballDefaultTexture;
	}

	public void SetTexture(Texture2D texture)
	{
		ballMaterial.mainTexture = texture;
	}

	/// <summary>
	/// Puts the ball at rest and clears its flight state, but leaves isKinematic and the preview as
	/// they were.
	/// </summary>
	public void Reset(float px, float py, float pz)
	{
		flyTime = 0f;
		hitPole = false;
		bounce = false;
		base.transform.position = new Vector3(px, py, pz);
		rigid.velocity = Vector3.zero;
		rigid.angularVelocity = Vector3.zero;
		trailTargetColor = Color.white;
		fixedPos = Vector3.zero;
		posOverGoalLine = Vector3.zero;
		speed = 0f;
	}

	/// <summary>
	/// Clears the held position so the ball flies freely, then rebuilds the preview from the new
	/// velocity.
	/// </summary>
	public void SetAcceleration(float accX, float accY, float accZ)
	{
		flyTime = 0f;
		hitPole = false;
		bounce = false;
		fixedPos = Vector3.zero;
		rigid.isKinematic = false;
		rigid.velocity = new Vector3(accX, accY, accZ);
		DoPreviews();
	}

	public void ShotTo(float xx, float zz, float power, bool header = false, bool overGoal = false)
	{
		float rawPower = power;
		power *= 30f;
		dir = new Vector3(xx - base.transform.position.x, 0f, zz - base.transform.position.z);
		dir.Normalize();
		// Headers drop this lift, and over-goal shots add 8 to the vertical speed.
		float lift = GameEngineMath.ScaleValueWithSourceClamped(rawPower, 0.5f, 1.5f, 1f, 17f) + game.RandomRange(0f, 1f);
		SetAcceleration(dir.x * power, ((!header) ? lift : 0f) + ((!overGoal) ? 0f : 8f), dir.z * power);
		Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, power);
	}

	public void PassTo(float xx, float zz, float power, bool toHead = false, bool playSound = true)
	{
		dir = new Vector3(xx - base.transform.position.x, 0f, zz - base.transform.position.z);
		float distance = Mathf.Clamp(dir.magnitude, 0f, 30f);
		// Lift is 12·power − 7 clamped to 0..15, plus the distance beyond 18 units; e.g. power 1
		// over 25 units gives 5 + 7 = 12.
		float lift = Mathf.Clamp((0f - 7f + power * 12f), 0f, 15f);
		if (distance > 18f)
		{
			lift += Mathf.Clamp(distance - 18f, 0f, 15f);
		}
		if (toHead)
		{
			lift += 8f;
		}
		// Each unit of lift costs 0.75 of horizontal speed; in the example, 20 + 22.5 − 9 = 33.5.
		power = power * 20f + distance * 0.9f - lift * 0.75f;
		dir.Normalize();
		SetAcceleration(dir.x * power, lift, dir.z * power);
		if (playSound)
		{
			Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, Defs.kVolumeBallKick);
		}
	}

	public void PassHigh(float xx, float zz, float power)
	{
		dir = new Vector3(xx - base.transform.position.x, 0f, zz - base.transform.position.z);
		dir.Normalize();
		SetAcceleration(dir.x * power * 18f, 25f + power * 3f, dir.z * power * 18f);
		Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, Defs.kVolumeBallKick);
	}

	public void PassHeader(float xx, float zz, bool fallrueck)
	{
		dir = new Vector3(xx - base.transform.position.x, 0f, zz - base.transform.position.z);
		dir.Normalize();
		Vector3 targetPoint = new Vector3(xx, 2f * ((!fallrueck) ? 2.2f : 1.5f), zz);
		Vector3 toTarget = targetPoint - base.transform.position;
		float targetDistance = toTarget.magnitude;
		float flightTime = GameEngineMath.ScaleValueWithSource(targetDistance, 6f, 30f, 0.5f, 0.9f);
		// Vertical speed solving y = v t - g t^2 / 2, so the ball reaches the target height after
		// flightTime seconds.
		float verticalSpeed = (toTarget.y + 0.5f * Mathf.Abs(Physics.gravity.y) * flightTime * flightTime) / flightTime;
		// The horizontal speed covers the offset in flightTime, with 1% extra.
		SetAcceleration(toTarget.x * 1.01f / flightTime, verticalSpeed, toTarget.z * 1.01f / flightTime);
		Game.PlayRecordableAudioClip(audioClipBallKick, Vector3.zero, Defs.kVolumeBallKick);
	}

	private void FixedUpdate()
	{
		// Either playback mode skips the whole step, so flyTime, the trail and the preview stay
		// frozen.
		if (Game.playbackModeActive || game.syncPlaybackModeActive)
		{
			return;
		}
		flyTime += Game.deltaTime;
		audioNetTimer -= Game.deltaTime;
		// A held ball moves half the remaining distance each step: 4 units away becomes 2, then 1.
		if (fixedPos != Vector3.zero)
		{
			if (fixedHeight != 0f)
			{
				fixedPos.y = fixedHeight;
			}
			else
			{
				fixedPos.y = rigid.position.y;
			}
			// Without fixedHeight the held ball stays non-kinematic, so gravity still sets its
			// height.
			rigid.isKinematic = fixedHeight != 0f;
			rigid.position = Vector3.Lerp(rigid.position, fixedPos, 0.5f);
			dir = new Vector3(fixedPos.x - pos3dPrev.x, 0f, fixedPos.z - pos3dPrev.z);
			dir.Normalize();
			if (y > 1.25f && accY > 0f)
			{
				accY = -1f;
			}
			if (fixedHeight == 0f)
			{
				rigid.AddTorque(dir.z * 25f, 0f, (0f - dir.x) * 25f, ForceMode.VelocityChange);
			}
		}
		else
		{
			rigid.isKinematic = false;
			if (speed > 15f)
			{
				rigid.AddTorque(accZ * 5f * (speed - 3f), 0f, (0f - accX) * 5f * (speed - 3f), ForceMode.VelocityChange);
			}
			if (base.transform.position.y < 0f)
			{
				base.transform.SetY(0f);
			}
		}
		// Speed counts only horizontal motion, so spin, the trail and sound volumes ignore
		// vertical motion.
		speed = new Vector2(rigid.velocity.x, rigid.velocity.z).magnitude;
		if (speed > 50f)
		{
			trailTargetColor = new Color(0.9f, 0.3f, 0.3f);
		}
		else
		{
			trailTargetColor = Color.white;
		}
		TrailRenderer trail = GetComponent<TrailRenderer>();
		Color trailColor = Color.Lerp(trail.material.color, trailTargetColor, 0.08f);
		// The trail colour eases 8% per step toward its target. Alpha is 0 when game.out_ is
		// non-zero past timer 0.75 or hideTrail is set; otherwise it is speed·0.05 − 0.1, showing
		// from speed 2 and full at speed 22.
		if ((game.out_ != 0 && game.timer > 0.75f) || hideTrail)
		{
			trail.material.color = new Color(trailColor.r, trailColor.g, trailColor.b, 0f);
		}
		else
		{
			trail.material.color = new Color(trailColor.r, trailColor.g, trailColor.b, Mathf.Clamp01(speed * 0.05f - 0.1f));
		}
		DoPreviews();
		// This fires only on the step in which the ball passes |x| = 54 from inside.
		if (Mathf.Abs(pos3dPrev.x) < 54f && Mathf.Abs(base.transform.position.x) >= 54f)
		{
			posOverGoalLine = (pos3dPrev + base.transform.position) * 0.5f;
		}
		pos3dPrev = base.transform.position;
		accPrev = new Vector2(accX, accZ);
		// Stops a nearly still ball whose vertical speed only jitters slightly, so that it
		// settles.
		if (speed < 0.2f && Mathf.Abs(rigid.velocity.y) > 0.01f && Mathf.Abs(rigid.velocity.y) < 0.5f)
		{
			rigid.velocity = Vector3.zero;
		}
	}

	private void LateUpdate()
	{
		shadow1.transform.position = new Vector3(base.transform.position.x, 0.05f, base.transform.position.z);
		// Reapplied every frame so the ball's spin doesn't turn the shadow.
		shadow1.rotation = shadowRot1;
	}

	private void OnTriggerEnter(Collider other)
	{
		Collider otherCollider = other.gameObject.GetComponent<Collider>();
		if ((bool)otherCollider && (bool)otherCollider.material && otherCollider.material.name.StartsWith("Net") && audioNetTimer < 0f)
		{
			// Blocks repeat net or fence sounds for 0.05 s; FixedUpdate counts the timer down.
			audioNetTimer = 0.05f;
			Game.PlayRecordableAudioClip(audioClipBallNet, Vector3.zero, Mathf.Clamp01(speed * 0.1f));
		}
	}

	private void OnCollisionEnter(Collision other)
	{
		// The branches are exclusive, so a pole hit never also counts as a lawn bounce.
		if (other.collider.material.name.StartsWith("Pole"))
		{
			float volume = Mathf.Clamp(speed * 0.375f, 0.675f, 1f);
			Game.PlayRecordableAudioClip(audioClipBallPole, Vector3.zero, volume);
			hitPole = true;
		}
		else if (flyTime > 0.1f && Mathf.Abs(rigid.velocity.y) > 5f && other.gameObject.name == "LawnPhysic")
		{
			// A lawn hit counts as a bounce only after 0.1 s of flight with a vertical speed above
			// 5; the volume is |vy|/16, capped at 0.925.
			Game.PlayRecordableAudioClip(audioClipBallBounce, Vector3.zero, Mathf.Clamp(Mathf.Abs(rigid.velocity.y) * 0.0625f, 0f, 0.925f));
			bounce = true;
			if (speed > 10f)
			{
				if (Mathf.Abs(base.transform.position.x) < 54f && Mathf.Abs(base.transform.position.z) < 30f)
				{
					grasParticle.transform.position = new Vector3(base.transform.position.x, 0f, base.transform.position.z);
					grasParticle.transform.rotation = Quaternion.Euler(300f, 0f, 0f);
					grasParticle.Play();
				}
				// Keeps 60% of the previous step's horizontal velocity, e.g. 20 becomes 12.
				accX = accPrev.x * 0.6f;
				accZ = accPrev.y * 0.6f;
			}
		}
		else if (other.gameObject.CompareTag("Fence") && audioNetTimer < 0f)
		{
			audioNetTimer = 0.05f;
			Game.PlayRecordableAudioClip(audioClipBallFence, Vector3.zero, Mathf.Clamp01(speed * 0.1f));
		}
	}

	private void DoPreviews()
	{
		// Samples one second at 1/60 s steps: x and z advance by velocity/60 each step, while y
		// follows a gravity parabola from the last launch or bounce.
		preview[0] = base.transform.position;
		Vector3 stepMove = rigid.velocity / 60f;
		float halfGravity = -Physics.gravity.y * 0.5f;
		float startHeight = base.transform.position.y;
		float verticalSpeed = accY;
		float bounceTime = 0f;
		for (int i = 1; i < PREV_STEPS; i++)
		{
			preview[i] = preview[i - 1] + stepMove;
			float sinceBounce = i / 60f - bounceTime;
			preview[i].y = startHeight + verticalSpeed * sinceBounce - halfGravity * sinceBounce * sinceBounce;
			// Below height 0.335 the parabola restarts from there with 65% of the step's descent
			// speed reversed, and the horizontal step shrinks to 65%.
			if (preview[i].y < 0.335f && i > 0)
			{
				verticalSpeed = (0f - (preview[i].y - preview[i - 1].y)) * 60f * 0.65f;
				stepMove *= 0.65f;
				bounceTime = i / 60f;
				startHeight = 0.335f;
			}
		}
	}

	private void OnDrawGizmos()
	{
	}
	private bool playbackTrailWasEnabled;
	private bool playbackWasKinematic;
	private Game game;
	private GameProfile pp;

	/// <summary>
	/// Stores the trail and kinematic state on entry and restores them on exit, so calls must
	/// alternate true, then false.
	/// </summary>
	public void OnPlayback(bool playbackMode)
	{
		if (playbackMode)
		{
			playbackTrailWasEnabled = GetComponent<TrailRenderer>().enabled;
			playbackWasKinematic = GetComponent<Rigidbody>().isKinematic;
			GetComponent<TrailRenderer>().enabled = false;
			GetComponent<Rigidbody>().isKinematic = true;
		}
		else
		{
			GetComponent<TrailRenderer>().enabled = playbackTrailWasEnabled;
			GetComponent<Rigidbody>().isKinematic = playbackWasKinematic;
		}
	}
	public Material ballMaterial;

	public Texture ballDefaultTexture;

	private Quaternion shadowRot1;

	private float audioNetTimer;

	public void DisableBallKinematic()
	{
	}
}
