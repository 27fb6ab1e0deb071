/*
 * Lock-on targeting for the player. Each physics step, FixedUpdate sphere-casts ahead for
 * TargetMarkers, keeps the root marker of each hit that is inside the angle limit and not knocked
 * out, and sorts them by priority over distance. The on-screen button or the Target input raises
 * press and hold flags. A press starts targeting on the best candidate, cycles to the next or
 * stops; if nothing is targetable, it sets a strafe lock instead. The locked target is held as an
 * index into the rebuilt list and re-found after every sort, and DoTargeting drops it when it
 * moves out of range. A singleton instance serves the static queries.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Banonkey/Interaction/Input/ZTargeting")]
public class ZTargeting : Action {
	public Transform overShoulderPoint;

    /// <summary>
    /// Touch finger owning the target button, fed back into GUIBits.Button each pass so a held
    /// touch stays on it.
    /// </summary>
    private int _lastFingerId = -1;
    public int lastFingerId => _lastFingerId;

    public FloatingRect targetButton = new FloatingRect();
    public string toggleStyleName = string.Empty;
    public string targetStyleName = string.Empty;

    /// <summary>
    /// The cast starts targetRadius behind the player and reaches targetRange. DoTargeting drops a
    /// lock beyond targetRange + targetRadius, which is 9 with the defaults.
    /// </summary>
    public float targetRange = 6;
    public float targetRadius = 3;
    /// <summary>
    /// Degrees from the player's forward on the horizontal plane.
    /// </summary>
    public float angleLimit = 60;
    public LayerMask targetLayers = ~0;
    /// <summary>
    /// Any hit on these layers between the player and a candidate refuses the lock in TryToTarget.
    /// </summary>
    public LayerMask blocksTarget = ~0;

    private List<TargetMarker> targetList = new List<TargetMarker>();
    public int targetCount => targetList.Count;
    public static int targetListCount => use == null ? 0 : use.targetCount;

    /// <summary>
    /// Index into targetList, or -1 for none. Because the list is rebuilt each physics step,
    /// FixedUpdate re-finds the locked marker's new index.
    /// </summary>
    private int _targetDex = -1;
    public int targetDex => _targetDex;
    public TargetMarker curTarget => hasTarget ? targetList[targetDex] : null;

    private bool _isTargeting = false;
    public bool isTargeting => _isTargeting;
    /// <summary>
    /// Set when targeting starts with no candidates. Cleared by StopTargeting or ReleaseStrafeLock,
    /// but not by Deactivate.
    /// </summary>
    private bool _strafeLock = false;
    public bool strafeLock => _strafeLock;

	public static bool CheckTargeting() {
		if (use == null)
			return false;
		return use.isTargeting || use.strafeLock;
	}
    
    public float spinRate = 10f;
    public Texture2D reticle;
    public Rect reticleRect = new Rect(0, 0, 75, 75);
    
    /// <summary>
    /// buttonPress is consumed once in Update. buttonHold is cleared at the end of every Update, so
    /// it must be raised again each frame to count as held.
    /// </summary>
    private bool buttonPress;
    private bool buttonHold;

    public static ZTargeting use;
    public Transform indicator;

    /// <summary>
    /// Also false when the indexed marker has been destroyed and reads as null.
    /// </summary>
    public bool hasTarget => !(targetDex < 0 || targetList.Count <= 0 || targetDex >= targetList.Count || targetList[targetDex] == null);

    public Vector3 targetPosition => !hasTarget ? Vector3.zero : targetList[targetDex].GetTargetPosition();

	public static bool CompareControl(BehaviourControl comp) {
		if (use == null)
			return false;
		return comp == use.behaviourControl;
	}

    public override void Deactivate() {
        base.Deactivate();
        if (isTargeting) {
            _isTargeting = false;
        }
    }

    // Singleton pattern
    public void Awake() {
        if (use != null && use != this) {
        	Debug.LogError("There can be only one ZTargeting");
        	Destroy(this);
        	return;
        }
        use = this;
    }

    public void Start() {
        hideStates = new CharacterState[] {
            CharacterState.BlockIdle,
            CharacterState.BlockPush,
            CharacterState.BlockPull,

            CharacterState.DoorRight,
            CharacterState.DoorLeft,

            CharacterState.ClimbShort,
            CharacterState.ClimbMedium,
            CharacterState.ClimbTall,
            CharacterState.ClimbLadder,
            CharacterState.ClimbLadderOffTop,

            CharacterState.KnockOut,
            CharacterState.KnockOutIdle,
            CharacterState.KnockOutFall,
            CharacterState.KnockOutLand,
            CharacterState.KnockOutGetUp,
            CharacterState.KnockOutBlackOut,

            CharacterState.BlackOut,
            CharacterState.Drink
        };
    }

    public void OnGUI() {
        if (HideGUI.hide)
            return;
        
        if (!CanDoAction())
            return;

        Rect r = targetButton.GetRect();

        string style = isTargeting ? toggleStyleName : targetStyleName;

        ButtonState bs = GUIBits.Button(r, string.Empty, lastFingerId, GUISkinSetter.GetStyle(style));
        _lastFingerId = bs.fingerId;
        if (bs.down)
            buttonPress = true;
        if (bs)
            buttonHold = true;

        if (isTargeting && hasTarget && reticle != null) {
            Vector3 p = Camera.main.WorldToScreenPoint(targetPosition);
            // Centres the reticle on the target's screen point, flipping y into GUI space, with
            // reticleRect.x/y as offsets. For a point at (400,200) on a 600-high screen with a
            // 75x75 reticle, the rect starts at (362.5, 362.5).
            r = new Rect(p.x - reticleRect.width / 2f + reticleRect.x, Screen.height - p.y - reticleRect.height / 2f + reticleRect.y, reticleRect.width, reticleRect.height);
            Matrix4x4 lastMatrix = GUI.matrix;
            // Spins the reticle by time × spinRate degrees about its centre. The saved matrix is
            // restored afterward so later GUI drawing is not rotated.
            GUIUtility.RotateAroundPivot(GamePauser.time * spinRate, new Vector2(p.x, Screen.height - p.y));
            GUI.DrawTexture(r, reticle);
            GUI.matrix = lastMatrix;
        }
    }

    // Update is called once per frame
    public void Update() {
        if (!CanDoAction()) {
            // A press made while the action is unavailable is discarded, not replayed later.
            buttonPress = false;
            return;
        }

        if (Input.GetButtonDown("Target")) {
            buttonPress = true;
        }
        if (Input.GetButton("Target")) {
            buttonHold = true;
        }

        if (buttonPress) {
            buttonPress = false;
            // While locked on, a press cycles if there are several candidates and otherwise stops.
            // If targeting is on but no index is held, a press retries as a fresh start.
            if (isTargeting && targetDex >= 0) {
                if (targetList.Count > 1)
                    CycleTarget();
                else
                    StopTargeting();
            } else {
                _isTargeting = true;
                TryToTarget(targetList.Count > 0 ? 0 : -1);
                // Example: with no candidates, targeting turns on with index -1 and strafe lock
                // set.
                _strafeLock = targetList.Count <= 0;
            }
        }

        DoTargeting();

        buttonHold = false;
    }

    public void LateUpdate() {
        if (indicator == null)
            return;
        
        // The indicator marks the top candidate only while not locked on.
        if (CanDoAction() && !isTargeting && targetList.Count > 0 && targetList[0] != null) {
            indicator.gameObject.SetActive(true);
            indicator.position = targetList[0].GetIndicatorPosition();
        } else {
            indicator.gameObject.SetActive(false);
        }
    }
    
    public void FixedUpdate() {
        if (!CanDoAction())
            return;

        // Captured before the list is rebuilt so the same marker can be re-found after sorting.
        TargetMarker lastTarget = isTargeting ? GetFocusTarget() : null;

        targetList = new List<TargetMarker>();
        RaycastHit[] hits = Physics.SphereCastAll(transform.position - transform.forward * targetRadius, targetRadius, transform.forward, targetRange, targetLayers.value);
        if (hits.Length <= 0) {
            if (targetList.Count > 0)
                targetList = new List<TargetMarker>();
            return;
        }

        for (int i = 0; i < hits.Length; i++) {
            // The marker is looked up on the rigidbody's object when one is attached, otherwise on
            // the collider's own object.
            TargetMarker tm = (hits[i].collider.attachedRigidbody != null ? hits[i].collider.attachedRigidbody.gameObject : hits[i].collider.gameObject).GetComponent<TargetMarker>();
            if (tm == null)
                continue;
            
            // Walks up to the root marker so a multi-collider target appears once; Contains then
            // skips duplicates.
            for (; tm.hasParent; tm = tm.parent);
            if (targetList.Contains(tm))
                continue;

            Vector3 delta = tm.GetTargetPosition() - transform.position;
            // Height is flattened out so targets above or below the player are judged only by
            // horizontal angle.
            delta.y = 0;
            float theta = Vector3.Angle(transform.forward, delta);
            if (theta > angleLimit) {
                continue;
            }
            KnockOut ko = tm.GetComponentInChildren<KnockOut>();
            // Knocked-out targets are skipped; markers without a KnockOut component are kept.
            if (ko != null && ko.health <= 0) {
                continue;
            }

            targetList.Add(tm);
        }

        targetList.Sort(CompareTargetsByPriorityDistance);
        if (isTargeting) {
            // If the locked target left the list, or none was remembered, the index becomes -1 and
            // DoTargeting drops targeting unless the button is held.
            _targetDex = -1;
            for (int i = 0; i < targetList.Count; i++) {
                if (targetList[i] == lastTarget) {
                    _targetDex = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Higher priority/distance ranks first, and nulls go to the front. Example: priority 2 at
    /// distance 4 scores 0.5, and priority 1 at distance 1 scores 1, so the second wins. A zero
    /// distance scores 0.
    /// </summary>
    private int CompareTargetsByPriorityDistance(TargetMarker m1, TargetMarker m2) {
        if (m1 == null) {
            if (m2 == null)
                return 0;
            return -1;
        }
        if (m2 == null)
            return 1;
        float dist = Vector3.Distance(transform.position, m1.GetTargetPosition());
        float value1 = dist == 0 ? 0 : m1.GetPriority() / dist;

        dist = Vector3.Distance(transform.position, m2.GetTargetPosition());
        float value2 = dist == 0 ? 0 : m2.GetPriority() / dist;

        if (Mathf.Approximately(value1, value2))
            return 0;
        if (value1 > value2)
            return -1;
        return 1;
    }

    public void DoTargeting() {
        if (!isTargeting)
            return;

        if (hasTarget) {
            // Horizontal distance only. Exceeding the limit clears the index but keeps targeting
            // on; on a later frame with no target and no hold, targeting switches off.
            if (Vector3.Distance(transform.position, new Vector3(targetPosition.x, transform.position.y, targetPosition.z)) > targetRange + targetRadius) {
                _targetDex = -1;
            }
        } else if (!buttonHold) {
            _isTargeting = false;
        }
    }

    public static Vector3 GetTargetPos() {
        if (!use.isTargeting || !use.hasTarget)
            return use.behaviourControl.position + use.behaviourControl.forward;
        return use.targetPosition;
    }

    public TargetMarker GetFocusTarget() {
        if (hasTarget)
            return targetList[targetDex];
        return null;
    }

    public static void CancelTargeting() {
        if (use != null)
            use.StopTargeting();
    }
    
    public void StopTargeting() {
        _isTargeting = false;
        _strafeLock = false;
        buttonHold = false;
        buttonPress = false;
    }

    public void CycleTarget() {
        ControlPad pad = InputMovePad.GetRawInput();
    	Vector3 v = MathBits.PadTouchToVector(pad);
        // Pushing the pad mostly along z, or a negative vertical axis, ends targeting instead of
        // cycling.
        if (pad.pressed && Mathf.Abs(v.z) > Mathf.Abs(v.x)) {
    		StopTargeting();
		} else if (Input.GetAxis("Vertical") < 0) {
			StopTargeting();
		} else {
            // Wraps around: with 3 candidates, index 2 goes to 0.
            TryToTarget((targetDex + 1) % targetList.Count);
        }
    }

    public void TryToTarget(int dex) {
        if (dex < 0 || dex >= targetList.Count || targetList[dex] == null) {
            _targetDex = -1;
        } else {
            Vector3 delta = targetList[dex].GetTargetPosition() - transform.position;

            // Line-of-sight check from the player's position toward the target's target position
            // against blocksTarget. Any hit leaves the index at -1.
            if (Physics.Raycast(transform.position, delta.normalized, delta.magnitude, blocksTarget)) {
                _targetDex = -1;
            } else {
                _targetDex = dex;
            }
        }
    }

    public static bool CheckTarget(Transform check) {
        return use != null && use.CheckTargetTransform(check);
    }
    public bool CheckTargetTransform(Transform check) {
        if (!hasTarget)
            return false;
        return check == targetList[targetDex].transform;
    }

    public static GameObject GetTargetGameObject() {
        return use.GetGameObject();
    }
    public GameObject GetGameObject() {
        if (!hasTarget)
            return null;
        return targetList[targetDex].gameObject;
    }

    public static GameObject GetHighPriorityTarget() {
        if (use == null)
            return null;
        return use.GetHighPriority();
    }
    public GameObject GetHighPriority() {
        // Returns the top sorted candidate whether or not targeting is active.
        if (targetList.Count <= 0)
            return null;
        if (targetList[0] == null)
            return null;
        return targetList[0].gameObject;
    }

    public static void UnlockStrafe() {
        if (use != null)
            use.ReleaseStrafeLock();
    }
    public void ReleaseStrafeLock() {
        _strafeLock = false;
    }
}
