/*
 * Stand-in for Unity's camera, renderers, audio, animation and effects (UnityEngine): a perspective
 * Camera with Camera.main, Renderer materials copied per renderer on first use, AudioSource,
 * Animator triggers, ParticleSystem, CanvasGroup, Canvas and Gizmos. Nothing is drawn or heard.
 */
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The field of view is fixed at 60 degrees. Unity's Camera.fieldOfView also starts at 60
        /// but can be set.
        /// </summary>
        private const float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Engine.ActiveObjects())
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera != null && camera.enabled && gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float HalfHeight => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        private float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = local.x / (local.z * HalfHeight * Aspect);
            float y = local.y / (local.z * HalfHeight);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2 - 1;
            float y = position.y / Screen.height * 2 - 1;
            Vector3 direction = new Vector3(x * HalfHeight * Aspect, y * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];

        public bool enabled = true;

        // Like Unity, the getter gives this renderer its own copy of each material it does not own yet.
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++)
                {
                    if (shared[i] != null && shared[i].owner != this)
                    {
                        shared[i] = shared[i].Copy(" (Instance)");
                        shared[i].owner = this;
                    }
                }
                return (Material[])shared.Clone();
            }
            set => shared = (Material[])value.Clone();
        }

        public Material material
        {
            get => shared.Length > 0 ? materials[0] : null;
            set
            {
                if (shared.Length == 0)
                {
                    shared = new Material[1];
                }
                shared[0] = value;
            }
        }

        public Material[] sharedMaterials => (Material[])shared.Clone();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioSource : Behaviour
    {
        private float playedTime;
        private bool paused;

        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            paused = false;
            playedTime = 0;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                isPlaying = false;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                isPlaying = true;
                paused = false;
            }
        }

        // a clip that does not loop ends after its length
        private void Update()
        {
            if (isPlaying && !loop)
            {
                playedTime += Time.unscaledDeltaTime;
                if (playedTime >= clip.length)
                {
                    isPlaying = false;
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        // the last trigger set, which the host shows
        internal string lastTrigger;
        internal int triggerCount;

        /// <summary>
        /// Only records the name and counts the calls. Unity instead sets a trigger parameter that
        /// the animator's state machine consumes.
        /// </summary>
        public void SetTrigger(string name)
        {
            lastTrigger = name;
            triggerCount++;
        }
    }

    public class ParticleSystem : Component
    {
        private float playedTime;
        private MeshRenderer shapeMeshRenderer;

        internal float duration = 1;

        public bool isPlaying { get; private set; }

        public ShapeModule shape => new ShapeModule(this);

        public void Play()
        {
            isPlaying = true;
            playedTime = 0;
        }

        public void Stop() => isPlaying = false;

        private void Update()
        {
            if (isPlaying)
            {
                playedTime += Time.deltaTime;
                // Playing ends once duration has passed, with no looping. A Unity system set to
                // loop keeps playing until it is stopped.
                isPlaying = playedTime < duration;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MeshRenderer meshRenderer
            {
                get => system.shapeMeshRenderer;
                set => system.shapeMeshRenderer = value;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public sealed class Canvas : Behaviour
    {
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing. In Unity this draws a wire sphere in the scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
