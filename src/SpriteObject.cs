/*
 * Animates a sprite on a mesh by rewriting its UVs so that one sprite-sheet cell shows at a time.
 * Play picks an animation by name or index and draws its first frame at once. Update then advances
 * frames by elapsed time while GamePauser reports play. PlayConditional picks between directional
 * variants, named from an AnimationType plus a DirectionType, according to which side of
 * facingTransform faces the camera.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Sprite/SpriteObject")]
public class SpriteObject : MonoBehaviour 
{
    public Action[] actions = new Action[0];

    public SpriteType spriteType = SpriteType.Unknown;

    public SpriteAnimation[] animations = new SpriteAnimation[0];
    public MeshRenderer rend;
    public MeshFilter filter;
    private Mesh mesh;

    public Transform facingTransform;

    private void Awake()
    {
        // MeshFilter.mesh gives this renderer its own copy of the mesh, so UV edits leave the
        // shared asset untouched.
        mesh = filter.mesh;
    }

    public Action GetAction(System.Type t)
    {
        // Matches only the exact runtime type, so a subclass of t is not returned.
        for (int i = 0; i < actions.Length; i++)
            if (actions[i].GetType() == t)
                return actions[i];

        return null;
    }



    private int _currentAnimation = -1;
    public int currentAnimation { get { return _currentAnimation; } }

    public string currentAnimationName 
    {
        get
        {
            if (_currentAnimation < 0 || _currentAnimation >= animations.Length)
                return "None";

            return animations[_currentAnimation].name;
        }
    }

    private bool _loopCurrent = true;
    public bool loopCurrent { get { return _loopCurrent; } }

    private bool _isConditional = false;
    public bool isConditional { get { return _isConditional; } }

    private AnimationType _conAnimType = AnimationType.Walk;
    public AnimationType conAnimType { get { return _conAnimType; } }

    private DirectionType _conDirecType;
    public DirectionType conDirecType { get { return _conDirecType; } }

    public bool isPlaying
    {
        get
        {
            if (_currentAnimation < 0 || _currentAnimation >= animations.Length)
                return false;

            return true;
        }
    }



    private int _currentFrame;
    public int currentFrame { get { return _currentFrame; } }

    private float _frameTimeDelta = 0;
    /// <summary>
    /// A frame rate of 0 makes this Infinity, so the frame never advances and the sprite holds
    /// still.
    /// </summary>
    private float _secondsPerFrame { get { return 1f / animations[_currentAnimation].GetFrameRate(); } }

    public int currentFrameRate
    {
        get
        {
            if (_currentAnimation < 0 || _currentAnimation >= animations.Length)
                return 0;

            return animations[_currentAnimation].GetFrameRate();
        }
    }



    private void Update()
    {
        if (!GamePauser.isPlaying)
            return;

        if (isPlaying)
        {
            // Runs before frames advance, so a change of facing switches to the new directional
            // animation first.
            if (isConditional)
                ConditionalAnimationCheck();

            _frameTimeDelta += Time.deltaTime;
            if (_frameTimeDelta > _secondsPerFrame)
            {
                int changed = 0;
                // Counts the whole frames that have elapsed and keeps the remainder. At 24 fps
                // (about 0.0417 s per frame), a 0.1 s delta advances 2 frames and leaves about
                // 0.0167 s.
                while (_frameTimeDelta > _secondsPerFrame)
                {
                    changed++;
                    _frameTimeDelta -= _secondsPerFrame;
                }

                _currentFrame += changed;
                // Past the last frame a looping animation wraps to frame 0; a non-looping one stops
                // at its last frame.
                if (_loopCurrent) _currentFrame %= animations[_currentAnimation].frameLength;
                // SetSpriteSheetPosition returns true once the frame index reaches frameLength -
                // 1. For a non-looping animation that clears _currentAnimation, so isPlaying
                // becomes false and the mesh keeps its last UVs.
                if (SetSpriteSheetPosition(animations[_currentAnimation], _currentFrame) && !_loopCurrent)
                {
                    _currentFrame = 0;
                    if (!_loopCurrent)
                        _currentAnimation = -1;
                }
            }
        }
    }

    public int Play(string animName, bool loop = true, int startFrame = 0)
    {
        // Uses the first animation with a matching name. Returns its index, or -1 after logging an
        // error.
        int index = -1;
        for (int i = 0; i < animations.Length; i++)
        {
            if(animations[i].name == animName)
            {
                index = i;
                break;
            }
        }

        if(index >= 0)
        {
            Play(index, loop, startFrame);
        }
        else
            Debug.LogError("Could not find animation: " + animName + " on SpriteObject: " + name);
        
        return index;
    }

    public void Play(int index, bool loop = true, int startFrame = 0)
    {
        if(index < 0 || index >= animations.Length)
        {
            Debug.LogError("Animation index: " + index + " does not exist. animations.Length: " + animations.Length);
            return;
        }

        // Clearing the flag means a direct Play leaves conditional mode. ConditionalAnimationCheck
        // sets it again after its own Play.
        _isConditional = false;
        _loopCurrent = loop;
        _currentAnimation = index;
        // startFrame is not range-checked; GetFramePosition wraps it by frameLength.
        // _frameTimeDelta is not reset, so leftover time carries into the new animation.
        _currentFrame = startFrame;
        // Sets the material and UVs immediately, so the first frame shows before the next Update.
        SetSpriteSheet(animations[_currentAnimation]);
        SetSpriteSheetPosition(animations[_currentAnimation], _currentFrame);
    }

    public void PlayConditional(AnimationType animType, bool loop = true)
    {
        _loopCurrent = loop;
        _conAnimType = animType;
        // Resetting to Unknown guarantees that the check sees a new facing and calls Play, because
        // the check only ever picks Up, Down, Left or Right.
        _conDirecType = DirectionType.Unknown;
        ConditionalAnimationCheck();
        _isConditional = true;
    }

    private void ConditionalAnimationCheck()
    {
        Vector3 zeroCamPos = Camera.main.transform.position;
        // Moving the camera point to the sprite's height means only the horizontal bearing decides
        // the facing.
        zeroCamPos.y = facingTransform.position.y;
        zeroCamPos = (zeroCamPos - facingTransform.position).normalized;

        DirectionType facing = _conDirecType;

        // Compares each facing direction with the direction to the camera flattened to the
        // sprite's height; the smallest distance picks the facing.
        float dFront = Vector3.Distance(facingTransform.forward, zeroCamPos);
        float dLeft = Vector3.Distance(facingTransform.TransformDirection(-Vector3.right), zeroCamPos);
        float dRight = Vector3.Distance(facingTransform.right, zeroCamPos);
        float dBack = Vector3.Distance(facingTransform.TransformDirection(-Vector3.forward), zeroCamPos);

        int least = GetLeast(new float[] { dFront, dLeft, dRight, dBack });

        switch (least)
        {
            // If the camera is straight above, the direction becomes zero and all four distances
            // equal 1. The tie then resolves to Up.
            case 0: facing = DirectionType.Up; break;
            case 1: facing = DirectionType.Left; break;
            case 2: facing = DirectionType.Right; break;
            case 3: facing = DirectionType.Down; break;
        }

        if(facing != _conDirecType)
        {
            _conDirecType = facing;
            // Joins the enum names, so Walk and Left give "WalkLeft", and passes the current frame
            // so the cycle continues. If no animation has that name, the old one keeps running,
            // and since _conDirecType is already updated the lookup is not retried until the
            // facing changes.
            Play(string.Empty + _conAnimType + _conDirecType, _loopCurrent, _currentFrame);
            _isConditional = true;
        }
    }

    public int GetLeast(float[] dists)
    {
        // Returns the index of the first smallest value, so ties go to the lower index. An empty
        // array gives -1.
        if (dists.Length < 1)
            return -1;

        int lowest = 0;
        for(int i = 0; i < dists.Length; i++)
            if (dists[i] < dists[lowest])
                lowest = i;

        return lowest;
    }

    public void Stop()
    {
        _loopCurrent = false;
        _isConditional = false;
        _currentAnimation = -1;
    }

    public void IncreaseFrameRate(int change)
    {
        // The change is relative to the current rate and is stored on the SpriteAnimation itself,
        // so it persists when that animation plays again.
        if (isPlaying)
            SetFrameRate(currentFrameRate + change);
    }

    public void DecreaseFrameRate(int change)
    {
        if (isPlaying)
            SetFrameRate(currentFrameRate - change);
    }

    public void SetFrameRate(int rate)
    {
        if(isPlaying)
            animations[_currentAnimation].SetFrameRate(rate < 0 ? 0 : rate);
    }

    private void SetSpriteSheet(SpriteAnimation anim)
    {
        // Assigns sharedMaterial, which avoids a per-renderer material copy, and skips the
        // assignment when the material is unchanged.
        if (rend.sharedMaterial != anim.material)
            rend.sharedMaterial = anim.material;
    }

    private bool SetSpriteSheetPosition(SpriteAnimation anim, int frame)
    {
        Rect frameRect = anim.GetFramePosition(frame);
        // The mesh needs at least four vertices. Vertices 0 and 1 get the cell's lower edge (v = y
        // - height) and 2 and 3 get its top edge (v = y). Even indices take the right column
        // unless flipHorizontal swaps the columns.
        Vector3[] vertices = filter.mesh.vertices;
        Vector3[] normals = filter.mesh.normals;
        Vector2[] uv = filter.mesh.uv;
        int[] triangles = filter.mesh.triangles;

        //Hardcoded way of doing things
        Vector2 uvtr = new Vector2(frameRect.x + frameRect.width, frameRect.y - frameRect.height);
        Vector2 uvtl = new Vector2(frameRect.x , frameRect.y - frameRect.height);
        Vector2 uvbr = new Vector2(frameRect.x + frameRect.width, frameRect.y);
        Vector2 uvbl = new Vector2(frameRect.x , frameRect.y);

        // With Rect(0.25, 0.75, 0.25, 0.25), vertex 0 gets (0.5, 0.5) and vertex 3 gets (0.25,
        // 0.75).
        uv[0] = anim.flipHorizontal ? uvtl : uvtr;
        uv[1] = anim.flipHorizontal ? uvtr : uvtl;
        uv[2] = anim.flipHorizontal ? uvbl : uvbr;
        uv[3] = anim.flipHorizontal ? uvbr : uvbl;

        // The arrays are read from filter.mesh but written to the cached mesh, so the two must be
        // the same instance. Vertices are set before triangles because Unity checks triangle
        // indices against the vertex count.
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.triangles = triangles;

        if (frame >= anim.frameLength - 1)
            return true;

        return false;
    }
}
