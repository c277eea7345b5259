/*
 * Switches a character between animator-driven posing and ragdoll physics. Awake gathers the
 * eleven limb rigidbodies into ragdollBodyParts and starts in animated mode. EnableAnimation makes
 * those bodies kinematic with their colliders off and deactivates the pelvis bone object, while
 * EnableRagdoll reverses this and lets characterDelegate adjust each body. InstantiateCharacter
 * clones this object under a parent and links the given animator and delegate to the clone.
 */
using UnityEngine;
public class GameEngineAnimatedCharacter : MonoBehaviour
{
	[SerializeField]
	[HideInInspector]
	public Transform bonePelvis;
	
	[SerializeField]
	[HideInInspector]
	Transform boneLeftHips;
	
	[SerializeField]
	[HideInInspector]
	Transform boneLeftKnee;
	
	[SerializeField]
	[HideInInspector]
	Transform boneLeftFoot;
	
	[SerializeField]
	[HideInInspector]
	Transform boneRightHips;
	
	[SerializeField]
	[HideInInspector]
	Transform boneRightKnee;
	
	[SerializeField]
	[HideInInspector]
	Transform boneRightFoot;
	
	[SerializeField]
	[HideInInspector]
	Transform boneLeftArm;
	
	[SerializeField]
	[HideInInspector]
	Transform boneLeftElbow;
	
	[SerializeField]
	[HideInInspector]
	Transform boneLeftHand;
	
	[SerializeField]
	[HideInInspector]
	Transform boneRightArm;
	
	[SerializeField]
	[HideInInspector]
	Transform boneRightElbow;
	
	[SerializeField]
	[HideInInspector]
	Transform boneRightHand;
	
	[SerializeField]
	[HideInInspector]
	Transform boneMiddleSpine;
	
	[SerializeField]
	[HideInInspector]
	Transform boneHead;
	
	[SerializeField]
	[HideInInspector]
	float strength;
	
	[SerializeField]
	[HideInInspector]
	float totalMass = 75.0f;
	
	public Rigidbody bodyPelvis;
	public Rigidbody bodyLeftHips;
	public Rigidbody bodyLeftKnee;
	public Rigidbody bodyRightHips;
	public Rigidbody bodyRightKnee;
	public Rigidbody bodyLeftArm;
	public Rigidbody bodyLeftElbow;
	public Rigidbody bodyRightArm;
	public Rigidbody bodyRightElbow;
	public Rigidbody bodyMiddleSpine;
	public Rigidbody bodyHead;
	
	public Transform transformLeftHand;
	public Transform transformRightHand;
	public Transform transformLeftFoot;
	public Transform transformRightFoot;

	/// <summary>
	/// Filled in Awake in a fixed order: pelvis, left leg, right leg, left arm, right arm, spine,
	/// head. Null entries are skipped by both mode switches, but each non-null body needs a
	/// Collider.
	/// </summary>
	[HideInInspector]
	public Rigidbody[] ragdollBodyParts;
	[HideInInspector]
	public Avatar avatar;
	public SkinnedMeshRenderer meshRenderer;
	public Animator parentAnimator;

	[HideInInspector]
	public bool isRagdoll;
	[HideInInspector]
	public bool isAnimated;

	/// <summary>
	/// Optional; when it is set, EnableRagdoll calls it once for each non-null body.
	/// </summary>
	[HideInInspector]
	public IGameEngineAnimatedCharacter characterDelegate;


	/// <summary>
	/// The array must exist before EnableAnimation iterates it. For a clone made by an active
	/// InstantiateCharacter call, Awake runs inside Instantiate, before parentAnimator and
	/// characterDelegate are reassigned, so it sees the values copied from the source object.
	/// </summary>
	public virtual void Awake()
	{
		isRagdoll = false;
		isAnimated = true;
		ragdollBodyParts = new Rigidbody[11];
		ragdollBodyParts[0] = bodyPelvis;
		ragdollBodyParts[1] = bodyLeftHips;
		ragdollBodyParts[2] = bodyLeftKnee;
		ragdollBodyParts[3] = bodyRightHips;
		ragdollBodyParts[4] = bodyRightKnee;
		ragdollBodyParts[5] = bodyLeftArm;
		ragdollBodyParts[6] = bodyLeftElbow;
		ragdollBodyParts[7] = bodyRightArm;
		ragdollBodyParts[8] = bodyRightElbow;
		ragdollBodyParts[9] = bodyMiddleSpine;
		ragdollBodyParts[10] = bodyHead;
		EnableAnimation();
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// The animator is disabled and given this character's avatar before cloning, then re-enabled
	/// and rebound so it binds to the new hierarchy. The clone becomes the first child of parent,
	/// which must not be null; a null interface leaves characterDelegate null.
	/// </summary>
	public virtual GameEngineAnimatedCharacter InstantiateCharacter(Transform parent, IGameEngineAnimatedCharacter animatedCharacterInterface, Vector3 position, Quaternion rotation, Animator animator)
	{
		GameEngineAnimatedCharacter instance = null;
        if (animator != null)
        {
            animator.enabled = false;
            animator.avatar = avatar;
        }
        instance = Instantiate<GameObject>(gameObject, position, rotation).GetComponent<GameEngineAnimatedCharacter>();
        instance.transform.SetParent(parent.transform);
        instance.transform.SetAsFirstSibling();
        instance.parentAnimator = animator;
        if (animator != null)
        {
            animator.enabled = true;
            animator.Rebind();
        }
        instance.characterDelegate = null;
        if (animatedCharacterInterface != null)
        {
            instance.characterDelegate = animatedCharacterInterface;
        }
        return instance;
	}

	public virtual void EnableAnimation()
	{
		if (parentAnimator != null)
		{
			parentAnimator.enabled = true;
		}
		foreach (Rigidbody rigidbody in ragdollBodyParts)
		{
			if (rigidbody != null)
			{
				// Clears any motion left over from ragdoll mode before the body is frozen as
				// kinematic.
				rigidbody.velocity = new Vector3(0f, 0f, 0f);
				rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
				rigidbody.isKinematic = true;
				rigidbody.GetComponent<Collider>().enabled = false;
			}
		}
		isRagdoll = false;
		isAnimated = true;
		// bonePelvis must be assigned here and in EnableRagdoll, or a NullReferenceException
		// follows.
		bonePelvis.gameObject.SetActive(false);
	}

	public virtual void EnableRagdoll()
	{
		// The flag is set and the pelvis object reactivated before the animator is disabled and
		// the bodies are made dynamic.
		isRagdoll = true;
		bonePelvis.gameObject.SetActive(true);

		if (parentAnimator != null)
		{
			parentAnimator.enabled = false;
		}
        foreach (Rigidbody rigidbody in ragdollBodyParts)
        {
            if (rigidbody != null)
            {
                rigidbody.isKinematic = false;
                rigidbody.GetComponent<Collider>().enabled = true;
                if (characterDelegate != null)
                {
                    // Called after each body becomes dynamic with its collider on, so the delegate
                    // sees it in its ragdoll state.
                    characterDelegate.EnableRagdollForBody(rigidbody, this);
                }
            }
        }
	}
}
