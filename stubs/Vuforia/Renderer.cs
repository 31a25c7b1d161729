// Stand-in for Vuforia's renderer (VuforiaRenderer) and its sample TextureRenderer. Vuforia, the AR
// device's SDK, can't be had: the camera's frame is a texture handed to it, and is read back as a
// video texture whose sides are the next powers of two, the image at its bottom left, as on devices.
using System;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaRenderer
    {
        public struct Vec2I
        {
            public int x, y;
            public Vec2I(int x, int y) { this.x = x; this.y = y; }
        }

        public struct VideoTextureInfo
        {
            public Vec2I textureSize;
            public Vec2I imageSize;
        }

        public struct VideoBGCfgData
        {
            public Vec2I size;
        }

        public static VuforiaRenderer Instance { get; } = new VuforiaRenderer();

        /// <summary>The camera's frame; null until the camera has one.</summary>
        public Texture2D VideoBackgroundTexture { get; set; }

        /// <summary>A frame of the same size goes into the same texture, which readers keep.</summary>
        internal void SetFrame(Texture2D frame)
        {
            var texture = VideoBackgroundTexture;
            if (frame != null && texture != null && texture.width == frame.width && texture.height == frame.height)
                texture.SetPixels32(frame.GetPixels32());
            else
                VideoBackgroundTexture = frame;
        }

        public VideoTextureInfo GetVideoTextureInfo()
        {
            var frame = VideoBackgroundTexture;
            if (frame == null) return new VideoTextureInfo();
            return new VideoTextureInfo { imageSize = new Vec2I(frame.width, frame.height), textureSize = new Vec2I(Pow2(frame.width), Pow2(frame.height)) };
        }

        static int Pow2(int n)
        {
            int p = 1;
            while (p < n) p *= 2;
            return p;
        }

        /// <summary>The frame's size on screen: scaled to cover the screen, keeping its shape.</summary>
        public VideoBGCfgData GetVideoBackgroundConfig()
        {
            var image = GetVideoTextureInfo().imageSize;
            float s = image.x == 0 ? 0 : Math.Max((float)Screen.width / image.x, (float)Screen.height / image.y);
            return new VideoBGCfgData { size = new Vec2I((int)(image.x * s), (int)(image.y * s)) };
        }
    }
}

/// <summary>Vuforia's sample class that draws a texture off screen and reads its pixels back.</summary>
public class TextureRenderer
{
    Texture mTexture;
    readonly int mWidth, mHeight;

    public TextureRenderer(Texture textureToRender, int renderTextureLayer, Vector2 requestedTextureSize)
    {
        mTexture = textureToRender;
        mWidth = (int)requestedTextureSize.x;
        mHeight = (int)requestedTextureSize.y;
    }

    /// <summary>The frame's pixels in a buffer of the requested size, from its bottom left; the rest is blank.</summary>
    public Color32[] GetPixels32AndBufferFrame()
    {
        var buffer = new Color32[mWidth * mHeight];
        if (mTexture is Texture2D frame)
        {
            var pixels = frame.GetPixels32();
            for (int y = 0; y < Math.Min(mHeight, frame.height); y++)
                for (int x = 0; x < Math.Min(mWidth, frame.width); x++)
                    buffer[y * mWidth + x] = pixels[y * frame.width + x];
        }
        return buffer;
    }

    public void Destroy() { mTexture = null; }
}
