/*
 * Stand-in for Unity's scene management (UnityEngine.SceneManagement): the host registers one builder
 * per build index; LoadSceneAsync reaches 0.9 on the next frame, waits for allowSceneActivation, then
 * destroys every root not kept by DontDestroyOnLoad and runs the builder.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal int index;
        internal int requestedFrame;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static int activeIndex = -1;
        private static AsyncOperation pending;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = new AsyncOperation { index = sceneBuildIndex, requestedFrame = Time.frameCount };
            return pending;
        }

        // Replaces the scene at once: the roots that are not kept go, then the builder makes the new ones.
        internal static void Load(int index)
        {
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (!root.persistent)
                {
                    Engine.DestroyNow(root);
                }
            }
            activeIndex = index;
            builders[index]();
        }

        internal static void Update()
        {
            if (pending == null || Time.frameCount <= pending.requestedFrame)
            {
                return;
            }
            AsyncOperation operation = pending;
            if (operation.progress < 0.9f)
            {
                operation.progress = 0.9f;
            }
            else if (operation.allowSceneActivation)
            {
                pending = null;
                Load(operation.index);
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            builders.Clear();
            activeIndex = -1;
            pending = null;
        }
    }
}
