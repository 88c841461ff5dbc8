// Stand-in for the Unity engine (UnityEngine): what draws, animates or plays on a device. Nothing is
// drawn here; these keep the values the scripts set and read back, and do the arithmetic they rely
// on (renderer bounds, the camera frustum test, combined mesh vertices, animation curves).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class Material
    {
        List<string> names = new List<string>();
        List<Vector2> offsets = new List<Vector2>();

        public void SetTextureOffset(string name, Vector2 value)
        {
            int i = names.IndexOf(name);
            if (i < 0)
            {
                names.Add(name);
                offsets.Add(value);
            }
            else offsets[i] = value;
        }
        public Vector2 GetTextureOffset(string name)
        {
            int i = names.IndexOf(name);
            return i < 0 ? Vector2.zero : offsets[i];
        }
    }

    /// <summary>Draws a unit cube around its transform, so that is what its bounds hold.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Every read gives this same Material, unlike Unity, where the first read of
        /// renderer.material gives the renderer its own copy of the shared material.
        /// </summary>
        public Material material = new Material();

        public Bounds bounds
        {
            get
            {
                var corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                    corners[i] = transform.TransformPoint(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f));
                return Bounds.FromPoints(corners);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public float startWidth = 1, endWidth = 1;

        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// This array is handed out directly, so changing its elements changes the mesh, while
        /// Unity's vertices getter returns a copy.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];

        /// <summary>Joins the instances' vertices, each moved through its matrix when useMatrices is set.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData)
        {
            var joined = new List<Vector3>();
            foreach (var instance in combine)
            {
                if (instance.mesh == null) continue;
                foreach (var v in instance.mesh.vertices) joined.Add(useMatrices ? instance.transform.MultiplyPoint3x4(v) : v);
            }
            vertices = joined.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// Here mesh and sharedMesh are one field, unlike Unity, where the first read of mesh gives
        /// the filter its own copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class LensFlare : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Linear between keys, held flat before the first and after the last.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        MinMaxCurve startSpeed = 5, startLifetime = 5, startSize = 1, startRotation = 0;
        bool emissionEnabled = true, collisionEnabled;
        Transform[] planes = new Transform[6];

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>Nothing is emitted here, so there are no particles to clear.</summary>
        public void Clear() { }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>Like Unity's modules: a copy that writes through to its particle system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSpeed { get { return ps.startSpeed; } set { ps.startSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value; } }
            public MinMaxCurve startRotation { get { return ps.startRotation; } set { ps.startRotation = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.collisionEnabled; } set { ps.collisionEnabled = value; } }
            public void SetPlane(int index, Transform transform) { ps.planes[index] = transform; }
            public Transform GetPlane(int index) { return ps.planes[index]; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in UnityHost.objects)
                {
                    var cam = go.CompareTag("MainCamera") && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The frustum's left, right, bottom, top, near and far planes, normals pointing inside.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 f = t.forward, u = t.up, r = t.right, p = t.position;
            double halfV = camera.fieldOfView * Mathf.Deg2Rad / 2, halfH = Math.Atan(Math.Tan(halfV) * camera.aspect);
            float sh = (float)Math.Sin(halfH), ch = (float)Math.Cos(halfH), sv = (float)Math.Sin(halfV), cv = (float)Math.Cos(halfV);
            return new[]
            {
                new Plane(r * ch + f * sh, p), new Plane(-r * ch + f * sh, p),
                new Plane(u * cv + f * sv, p), new Plane(-u * cv + f * sv, p),
                new Plane(f, p + f * camera.nearClipPlane), new Plane(-f, p + f * camera.farClipPlane),
            };
        }

        /// <summary>False only when the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var plane in planes)
            {
                Vector3 n = plane.normal, c = bounds.center, e = bounds.extents;
                var farthest = new Vector3(c.x + (n.x >= 0 ? e.x : -e.x), c.y + (n.y >= 0 ? e.y : -e.y), c.z + (n.z >= 0 ? e.z : -e.z));
                if (plane.GetDistanceToPoint(farthest) < 0) return false;
            }
            return true;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public struct AnimatorStateInfo
    {
        readonly string state, tag;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, string tag, float normalizedTime)
        {
            this.state = state;
            this.tag = tag;
            this.normalizedTime = normalizedTime;
        }
        /// <summary>
        /// Unity also matches the full path that includes the layer name, but here only the exact
        /// name passed to Play matches.
        /// </summary>
        public bool IsName(string name) { return state == name; }
        public bool IsTag(string tag) { return this.tag != null && this.tag == tag; }
    }

    /// <summary>
    /// Keeps its parameters and the state last played on each layer; nothing transitions by itself.
    /// The state tags are the controller's, set by the host.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, KeyValuePair<string, float>> states = new Dictionary<int, KeyValuePair<string, float>>();
        Dictionary<string, string> stateTags = new Dictionary<string, string>();

        public void SetStateTag(string stateName, string tag) { stateTags[stateName] = tag; }

        /// <summary>
        /// This stub stores any name, unlike Unity, which warns when the controller has no
        /// parameter of that name.
        /// </summary>
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        /// <summary>Stays set, as nothing here consumes it; GetBool reads it back, as in Unity.</summary>
        public void SetTrigger(string name) { bools[name] = true; }
        public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { return weights.TryGetValue(layerIndex, out float v) ? v : layerIndex == 0 ? 1 : 0; }

        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Here the state is reported at once, while in Unity Play takes effect at the
            // animator's next update, and a layer of -1 picks the first layer holding the state
            // rather than layer 0.
            states[Math.Max(layer, 0)] = new KeyValuePair<string, float>(stateName, normalizedTime);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!states.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo(null, null, 0);
            stateTags.TryGetValue(s.Key, out string tag);
            return new AnimatorStateInfo(s.Key, tag, s.Value);
        }
    }
}
