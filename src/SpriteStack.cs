/*
 * Serializable pair of sprite type and count. The constructor leaves throwRate at 1.
 */
using UnityEngine;

[System.Serializable]
public class SpriteStack
{
    public int quantity = 0;
    public SpriteType spriteType = SpriteType.Unknown;
    public float throwRate = 1;

    public SpriteStack(SpriteType sType, int q)
    {
        spriteType = sType;
        quantity = q;
    }
}
