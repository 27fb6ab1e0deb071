/*
 * Drives the player avatar from on-screen controls while the game is playing. OnGUI only reads the
 * primary, swap and pad buttons into fields, and Update acts on those fields, so input and
 * simulation are split across the two callbacks. The avatar is spawned in Start, and its KnockOut
 * action blocks both movement and throwing while it is down. Thrown items come from chuckables,
 * chosen by toChuck and rate-limited by nextThrowTime. Captured sprites are tallied in static
 * per-type stacks, which ReleaseTheMonkeys hands to MonkeySpawner and then zeroes.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Banonkey/Interaction/InteractControl")]
public class InteractControl : MonoBehaviour {
    /// <summary>
    /// The single live instance, set in Awake; the static GetAvatarSpeed reads through it.
    /// </summary>
    private static InteractControl use;

    public float padRadius = 50;
    public int padPieces = 8;
    private ControlPad pad;
    /// <summary>
    /// Set by OnGUI when the pad reports a touch and cleared in ProcessPadMovement, so each touch
    /// moves the avatar in exactly one Update.
    /// </summary>
    private bool didTouchPad = false;
    public Rect primaryButRect = new Rect(0, 0, 50, 50);
    public Rect swapButRect = new Rect(0, 50, 50, 50);
    private bool canSwap = false;
    private int swapFrameCount = 0;
    private float nextThrowTime = -1f;
    
    public float avatarSpeed = 3;
    public float avatarStrength = 5f;
    public float gravitySpeed = 10f;
    private SpriteObject avatar;
    private CharacterController avatarController;
    private KnockOut koAvatar;
    public SpriteStack[] chuckables = new SpriteStack[0];
    private int toChuck = 0;
    public Vector3 throwOffset = Vector3.up;

    /// <summary>
    /// One stack per captured sprite type, plus a running total. Both are static, so counts outlive
    /// any one instance.
    /// </summary>
    private static SpriteStack[] captureCounts = new SpriteStack[0];
    private static int totalCaptureCount = 0;
    
    public static float GetAvatarSpeed() {
        return use.avatarSpeed;
    }
    
    public void Awake() {
        if (use != null && use != this) {
            Debug.LogError("There can be only one Interact Control!");
            Destroy(this);
            return;
        }
        use = this;
    }

    public void Start() {
        SpawnAvatar();
    }

    // All your input and control stuff
    public void OnGUI() {
        if (!GamePauser.isPlaying)
            return;

        // The swap button reacts only to .down, but this one uses the ButtonState's bool
        // conversion. Repeated calls to ThrowBananas are bounded by its nextThrowTime check.
        if (DrawBottomRightButton(primaryButRect, chuckables[toChuck].spriteType.ToString())) {
            ThrowBananas();
        }
        
        if (DrawBottomRightButton(swapButRect, "Swap").down) {
            canSwap = true;
        }

        // pad.lastFingerId is read before the out parameter overwrites pad, so the previous
        // frame's finger keeps ownership of the pad.
        if (GUIBits.DrawControlPad(new Vector2(padRadius, Screen.height - padRadius), padRadius, padPieces, pad.lastFingerId, out pad)) {
            didTouchPad = true;
        }

        DrawMonkeyCounter();
        
        // Frame rate shown as the reciprocal of the last frame time.
        GUI.Box(new Rect(Screen.width - 150, 0, 75, 50), "" + (1f / Time.deltaTime));
    }

    // Simulate gameplay
    public void Update() {
        if (!GamePauser.isPlaying)
            return;
            
        if (didTouchPad) {
            ProcessPadMovement();
        }

        // Despite its name, this does not pull the avatar down gradually. It snaps any height
        // above 0.1 back to 0: y = 0.3 becomes 0, and y = 0.05 is left alone.
        ApplyGravity();
        
        // A swap advances toChuck only on the first of three Update frames (count 0, then 1 and 2,
        // then reset at 3). A second press during that window does not advance again.
        if (canSwap) {
            if (swapFrameCount == 0) {
                // Wraps around: with 3 chuckables, index 2 becomes 0.
                toChuck = (toChuck + 1) % chuckables.Length;
            }
            swapFrameCount++;
            if (swapFrameCount > 2) {
                canSwap = false;
                swapFrameCount = 0;
            }
        }
    }
    
    private void SpawnAvatar() {
        avatar = SpriteManager.CreateSprite(SpriteType.CharacterMainFemale);
        avatar.PlayConditional(AnimationType.Idle, true);

        // Both the KnockOut action and the CharacterController must exist on the spawned sprite;
        // later movement and throws dereference them.
        koAvatar = (KnockOut) avatar.GetAction(typeof(KnockOut));
        avatarController = (CharacterController) avatar.GetComponent(typeof(CharacterController));
    }
    
    private void ProcessPadMovement() {
        if (!koAvatar.isDown) {
            Vector3 target = MathBits.PadTouchToVector(pad);
            // Faces the avatar along the pad direction before moving, so throws follow the last
            // movement direction.
            avatar.facingTransform.LookAt(avatar.facingTransform.position + target);
            avatarController.Move(target * avatarSpeed * Time.deltaTime);
        }
        didTouchPad = false;
    }

    private void ApplyGravity() {
        if (avatarController.transform.position.y > 0.1f) {
            Vector3 alt = avatarController.transform.position;
            alt.y = 0;
            avatarController.transform.position = alt;
        }
    }
    
    private void DrawMonkeyCounter() {
        GUI.Box(new Rect(Screen.width - 75, 0, 75, 50), "" + totalCaptureCount);
        if (GUI.Button(new Rect(Screen.width - 75, 50, 75, 50), "Release")) {
            ReleaseTheMonkeys();
        }
    }
    
    private ButtonState DrawBottomRightButton(Rect rect, string title) {
        // Rect offsets are measured from the bottom-right corner. On an 800x600 screen,
        // primaryButRect (0,0,50,50) lands at (750,550), and swapButRect (0,50,50,50) lands at
        // (750,500), just above it.
        rect.x = Screen.width - rect.x - rect.width;
        rect.y = Screen.height - rect.y - rect.height;
        return GUIBits.Button(rect, title);
    }
    
    private void ThrowBananas() {
        // nextThrowTime starts at -1, so the first throw is never delayed.
        if (GamePauser.time < nextThrowTime || koAvatar.isDown)
            return;
            
        Ray throwRay = new Ray(avatar.facingTransform.position + throwOffset, avatar.facingTransform.forward);
        ChuckIt(throwRay, chuckables[toChuck].spriteType);
        // The cooldown comes from the stack that was thrown, read before any later swap changes
        // toChuck.
        nextThrowTime = GamePauser.time + chuckables[toChuck].throwRate;
    }
    
    private void ChuckIt(Ray ray, SpriteType item) {
        SpriteObject so = SpriteManager.CreateSprite(item);
        // The item is placed at the ray origin, then launched along the ray with avatarStrength.
        // The avatar's BehaviourControl is passed to Throw.
        so.transform.position = ray.origin;
        ((ThrownItem)so.GetAction(typeof(ThrownItem))).Throw(ray, avatarStrength, avatar.GetComponent<BehaviourControl>());
    }
    
    public void ReleaseTheMonkeys() {
        // Quantities are zeroed after spawning, but the type entries stay in the array for later
        // captures.
        MonkeySpawner.SpawnMonkeys(captureCounts);
        for (int i = 0; i < captureCounts.Length; i++)
            captureCounts[i].quantity = 0;
        totalCaptureCount = 0;
    }

    /// <summary>
    /// Increments the matching type's stack, or adds a new stack with quantity 1, then removes the
    /// sprite. totalCaptureCount stays equal to the sum of all quantities.
    /// </summary>
    public static void Capture(SpriteObject so) {
        bool added = false;
        for (int i = 0; i < captureCounts.Length; i++) {
            if (captureCounts[i].spriteType == so.spriteType) {
                captureCounts[i].quantity++;
                added = true;
                break;
            }
        }
        if (!added)
            AddCaptureType(so.spriteType);
        totalCaptureCount++;
        SpriteManager.KillSprite(so);
    }

    private static void AddCaptureType(SpriteType spriteType) {
        // Grows the array by rebuilding it through a list, keeping existing order.
        List<SpriteStack> l = new List<SpriteStack>(captureCounts);
        l.Add(new SpriteStack(spriteType, 1));
        captureCounts = l.ToArray();
    }
}
