// Stand-in for Unity's rendering and audio components. Nothing is drawn or heard: renderers keep
// their state for `show`, cameras project points with a plain perspective, and AudioSource and
// Animator print what they play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any non-null name yields a shader, created on first request and cached for later calls,
        /// unlike Unity, which returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!sShaders.TryGetValue(name, out var s)) sShaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public void SetFloat(string propertyName, float value) { mValues[propertyName] = value; }
        public float GetFloat(string propertyName) { return mValues.TryGetValue(propertyName, out var v) ? (float)v : 0f; }
        public void SetMatrix(string propertyName, Matrix4x4 value) { mValues[propertyName] = value; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool mEnabled = true;
        [SerializeField] Material mMaterial;
        /// <summary>The mesh's size in its own space; a quad is 1 by 1 in its X-Y plane.</summary>
        public Vector3 meshSize = Vector3.one;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public Material sharedMaterial { get { return mMaterial; } set { mMaterial = value; } }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }

        /// <summary>The world-space box around the mesh's corners.</summary>
        public Bounds bounds
        {
            get
            {
                var m = localToWorldMatrix;
                var h = meshSize * 0.5f;
                var corners = new List<Vector3>();
                foreach (var sx in new[] { -1, 1 })
                    foreach (var sy in new[] { -1, 1 })
                        foreach (var sz in new[] { -1, 1 })
                            corners.Add(m.MultiplyPoint(new Vector3(sx * h.x, sy * h.y, sz * h.z)));
                var min = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z));
                var max = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z));
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.05f;
        public float farClipPlane = 2000f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.AllObjects(false).Where(go => go.CompareTag("MainCamera"))
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>Camera space looks down -z, as in Unity.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var flip = Matrix4x4.identity;
                flip.m22 = -1;
                return flip * transform.worldToLocalMatrix;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                float aspect = (float)Screen.width / Screen.height;
                float f = 1f / (float)Math.Tan(fieldOfView * Math.PI / 360.0);
                var m = new Matrix4x4();
                m.m00 = f / aspect;
                m.m11 = f;
                m.m22 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
                m.m23 = -2f * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane);
                m.m32 = -1f;
                return m;
            }
        }

        /// <summary>Pixels from the bottom left, and z the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint(position);
            var p = projectionMatrix;
            float w = -view.z;
            float cx = p.m00 * view.x, cy = p.m11 * view.y;
            if (w == 0) w = 1e-6f;
            return new Vector3((cx / w + 1f) * 0.5f * Screen.width, (cy / w + 1f) * 0.5f * Screen.height, -view.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { Console.WriteLine("[Audio] " + name + " plays " + (clip != null ? clip.name : "nothing")); }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { Console.WriteLine("[Animator] " + name + " plays " + stateName); }
    }
}
