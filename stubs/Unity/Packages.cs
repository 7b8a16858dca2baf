/*
 * Stand-in for the engine packages that the scripts use: Cinemachine (Unity.Cinemachine), Timeline's
 * PlayableDirector (UnityEngine.Playables), the audio mixer (UnityEngine.Audio) and the Input System
 * (UnityEngine.InputSystem), whose actions read the host's pointer through their binding path.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineCamera : MonoBehaviour
    {
        public int Priority;
    }

    // Makes the enabled camera with the highest priority live and moves the main camera to it: a cut
    // for the first, then a one-second blend.
    public class CinemachineBrain : MonoBehaviour
    {
        /// <summary>
        /// A linear one-second blend, unlike Cinemachine, whose default blend is a two-second ease
        /// in and out.
        /// </summary>
        private const float BlendTime = 1f;

        private CinemachineCamera live;
        private float blendElapsed = BlendTime;
        private Vector3 fromPosition;
        private Quaternion fromRotation;

        public bool IsBlending => blendElapsed < BlendTime;

        internal static void UpdateBrains(float deltaTime)
        {
            foreach (CinemachineBrain brain in Engine.components.OfType<CinemachineBrain>().Where(b => b.isActiveAndEnabled).ToArray())
            {
                brain.UpdateLive(deltaTime);
            }
        }

        private void UpdateLive(float deltaTime)
        {
            CinemachineCamera best = null;
            foreach (CinemachineCamera camera in Engine.components.OfType<CinemachineCamera>().Where(c => c.isActiveAndEnabled))
            {
                if (best == null || camera.Priority > best.Priority || (camera.Priority == best.Priority && camera == live))
                {
                    best = camera;
                }
            }
            if (best == null)
            {
                return;
            }
            if (best != live)
            {
                if (live != null)
                {
                    blendElapsed = 0;
                    fromPosition = transform.position;
                    fromRotation = transform.rotation;
                }
                live = best;
            }
            else if (IsBlending)
            {
                blendElapsed += deltaTime;
            }
            float t = IsBlending ? blendElapsed / BlendTime : 1;
            transform.position = Vector3.Lerp(fromPosition, live.transform.position, t);
            transform.rotation = Quaternion.Slerp(fromRotation, live.transform.rotation, t);
        }

        // the live camera's name, which the host shows
        internal string LiveName => live == null ? "none" : live.name;
    }
}

namespace UnityEngine.Playables
{
    // Plays for its duration, then raises stopped.
    public class PlayableDirector : Behaviour
    {
        private double time;
        private bool playing;

        public double duration;

        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            time = 0;
            playing = true;
        }

        private void Update()
        {
            if (playing)
            {
                time += Time.deltaTime;
                if (time >= duration)
                {
                    playing = false;
                    stopped?.Invoke(this);
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.InputSystem
{
    public enum TouchPhase
    {
        None,
        Began,
        Moved,
        Ended,
        Canceled,
        Stationary
    }

    public class InputAction
    {
        private readonly string binding;
        private bool enabled;

        /// <summary>
        /// The name is dropped, unlike the Input System, which keeps it as the action's name.
        /// </summary>
        public InputAction(string name = null, string binding = null)
        {
            this.binding = binding;
        }

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        // the host's pointer, through the binding path
        public TValue ReadValue<TValue>() where TValue : struct
        {
            object value = null;
            if (enabled && binding == "<Mouse>/leftButton")
            {
                value = Engine.pointerDown ? 1f : 0f;
            }
            else if (enabled && binding == "<Mouse>/position")
            {
                value = Engine.pointerPosition;
            }
            return value is TValue result ? result : default;
        }

        public struct CallbackContext
        {
            /// <summary>
            /// Always default, unlike the Input System, which gives the value of the control that
            /// raised the callback.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => default;
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct TouchState
    {
        public Vector2 position;
        public TouchPhase phase;
    }
}
