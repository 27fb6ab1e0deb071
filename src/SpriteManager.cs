/*
 * A single scene-wide factory that clones sprite prefabs by SpriteType. Each clone goes under a
 * group object for its type, and every group sits beneath one "All Sprites" root. Awake stores the
 * instance in a static field that CreateSprite depends on, so sprites can be created only after
 * that Awake has run.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Sprite/SpriteManager")]
public class SpriteManager : MonoBehaviour 
{
    public SpriteObject[] spriteObjects = new SpriteObject[0];

    private static SpriteManager use;

    public void Awake()
    {
        // A second manager logs an error and removes only its own component, leaving the first one
        // registered.
        if(use != null && use != this)
        {
            Debug.LogError("There can be only one Sprite Manager!");
            Destroy(this);
            return;
        }

        use = this;

        allSprites = new GameObject("All Sprites").transform;
        parentTransforms = new Transform[spriteObjects.Length];
    }

    public static SpriteObject CreateSprite(SpriteType spriteType)
    {
        int i = (int)spriteType;
        // The enum value is used directly as the array index. Unknown (-1) and values past the
        // array's end are therefore rejected with null.
        if( i < 0 || i >= use.spriteObjects.Length)
        {
            Debug.LogError("Could not find a sprite object of type: " + spriteType);
            return null;
        }

        return use.SpawnSprite(i);
    }

    private SpriteObject SpawnSprite(int index)
    {
        GameObject go = (GameObject)Instantiate(spriteObjects[index].gameObject);
        go.transform.parent = GetSpriteParentTransform(index);
        return go.GetComponent<SpriteObject>();
    }

    public static void KillSprite(SpriteObject so)
    {
        Destroy(so.gameObject);
    }

    private Transform allSprites;
    private Transform[] parentTransforms;
    private Transform GetSpriteParentTransform(int index)
    {
        // Group objects are created lazily, one per slot, on the first spawn of that type, and are
        // named after the prefab's spriteType.
        if(parentTransforms[index] == null)
        {
            parentTransforms[index] = new GameObject(spriteObjects[index].spriteType.ToString()).transform;
            parentTransforms[index].parent = allSprites;
        }

        return parentTransforms[index];
    }
}
