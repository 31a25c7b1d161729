// Stand-in for Vuforia's renderer (VuforiaRenderer) and its sample TextureRenderer. Vuforia can't
// be had; the AR colouring issue completes their work.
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

        public Texture2D VideoBackgroundTexture { get; set; }

        public VideoTextureInfo GetVideoTextureInfo() { return new VideoTextureInfo(); }

        public VideoBGCfgData GetVideoBackgroundConfig() { return new VideoBGCfgData(); }
    }
}

public class TextureRenderer
{
    public TextureRenderer(Texture textureToRender, int renderTextureLayer, Vector2 requestedTextureSize) { }

    public Color32[] GetPixels32AndBufferFrame() { return new Color32[0]; }

    public void Destroy() { }
}
