using UnityEngine;

public class SpriteObject
{
    public int startFrame;
    public int endFrame;
    public int currentFrame;
    public int uvTileX = 1;
    public int uvTileY = 1;

    public int fps = 10;

    public Material spriteMaterial;
    public string textureName;

    float _frameTimer = 0;
    private int _lastFrameIndex = 0;

    public int clipID;

    /// <summary>
    /// frameIndex counts frames reached within the current one-second window. Only the change since the
    /// last call advances currentFrame. At fps 10, a timer of 0.35 gives 3.
    /// </summary>
    public void FrameEngine()
    {
        _frameTimer += Time.deltaTime;
        // The cap means a frame longer than a second is clipped to one second.
        if (_frameTimer >1)
            _frameTimer = 1;

        int frameIndex = (int)(_frameTimer / (1f / fps));

        if (frameIndex == 0)
            _lastFrameIndex = 0;

        currentFrame += (frameIndex - _lastFrameIndex);
        _lastFrameIndex = frameIndex;



        // The window restarts, and its count with it.
        if (_frameTimer == 1)
            _frameTimer = _lastFrameIndex = 0;

        // Wraps back to startFrame once past endFrame.
        if (currentFrame > endFrame)
            currentFrame = startFrame;
        _FrameChanger();
    }

    private void _FrameChanger()
    {
        spriteMaterial.SetInt(clipID,currentFrame);
    }
}
