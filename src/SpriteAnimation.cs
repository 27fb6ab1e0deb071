/*
 * Describes one animation on a sprite-sheet material: frameLength cells starting at cell
 * frameStart, read left to right across each row, with rows going from the top of the texture
 * down. Its frame rate can be overridden with SetFrameRate and restored with ResetFrameRate.
 */
using UnityEngine;

[System.Serializable]
public class SpriteAnimation
{
    public string name = "Sprite Animation";

    public Material material;

    public int frameStart = 0;
    public Vector2 frameSize = Vector2.one * 64;
    public int frameLength = 30;
    public int frameRate = 24;

    private int modifiedFrameRate;
    private bool didModFrameRate = false;

    public bool flipHorizontal = false;

    public Rect GetFramePosition(int frame)
    {
        // frameLength must be nonzero, because frame % 0 throws.
        frame = frame % frameLength;

        float w = frameSize.x / material.mainTexture.width;
        float h = frameSize.y / material.mainTexture.height;
        int framesPerRow = (int)(1f / w);

        int x = (frame + frameStart) % framesPerRow;
        int y = ((frame + frameStart) / framesPerRow);

        // Example: a 256x256 texture with 64-pixel frames gives w = 0.25 and 4 frames per row.
        // Frame 5 is then column 1, row 1, giving Rect(0.25, 0.75, 0.25, 0.25), where y is the
        // row's top edge in UV space.
        return new Rect(x * w, 1f - y * h, w, h);
    }

    public void SetFrameRate(int rate)
    {
        didModFrameRate = true;
        modifiedFrameRate = rate;
    }

    public int GetFrameRate()
    {
        if (didModFrameRate)
            return modifiedFrameRate;

        return frameRate;
    }

    public void ResetFrameRate()
    {
        didModFrameRate = false;
        modifiedFrameRate = frameRate;
    }
}
