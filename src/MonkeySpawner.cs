/*
 * Spawns monkey sprites at random points on the ground plane inside worldBounds. Spawning happens
 * first from awakeSpawns in Start, then from stacks passed in later, such as released captures.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/Interaction/MonkeySpawner")]
public class MonkeySpawner : MonoBehaviour {
    private static MonkeySpawner use;

    public SpriteStack[] awakeSpawns = new SpriteStack[0];
    public Rect worldBounds = new Rect(-4, -4, 8, 8);
    
    public void Awake() {
        if (use != null && use != this) {
            Debug.LogError("There can be only one Monkey Spawner!");
            Destroy(this);
            return;
        }
        use = this;
    }

    public void Start() {
        SpawnMonkeys(awakeSpawns);
    }

    public static void SpawnMonkeys(SpriteStack[] monkeys) {
        for (int i = 0; i < monkeys.Length; i++)
            for (int j = 0; j < monkeys[i].quantity; j++)
                SpawnTheMonkey(monkeys[i].spriteType);
    }
    
    private static void SpawnTheMonkey(SpriteType monkey) {
        // The rect's x and width span world X, and its y and height span world Z. The default
        // (-4,-4,8,8) gives X and Z between -4 and 4, at height 0.
        Vector3 pos = new Vector3(Random.Range(use.worldBounds.x, use.worldBounds.x + use.worldBounds.width), 0, Random.Range(use.worldBounds.y, use.worldBounds.y + use.worldBounds.height));
        SpriteObject so = SpriteManager.CreateSprite(monkey);
        so.transform.position = pos;
    }
}
