// Stand-in for Unity's engine (UnityEngine), not the engine: the player loop that the host runs,
// and the time, log, attribute, animation, blend-shape and collision members the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    // Stand-in only: the host's player loop over the scene's objects.
    public static class PlayerLoop {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static int frame;
        internal static float time;

        // One frame over the active objects: Start once before the first Update and Update for the
        // enabled behaviours, the coroutines, the animators, then the Destroys.
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;
            // Only each object's own activeSelf is checked, so children of an inactive parent
            // still run, unlike Unity, which uses activeInHierarchy.
            List<Component> components = Objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && !b.started)) {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            behaviours.Where(b => b.enabled).ToList().ForEach(b => b.Send("Update"));
            behaviours.ForEach(b => b.StepCoroutines());
            components.OfType<Animator>().ToList().ForEach(a => a.Step(deltaTime));
            foreach (GameObject destroyed in destroying) {
                destroyed.transform.Attach(null);
                Remove(destroyed);
            }
            destroying.Clear();
        }

        private static void Remove(GameObject destroyed) {
            destroyed.destroyed = true;
            destroyed.components.ForEach(c => c.destroyed = true);
            Objects.Remove(destroyed);
            foreach (Transform child in destroyed.transform) {
                Remove(child.gameObject);
            }
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    public sealed class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }

    /// <summary>
    /// The header text and, below, the Range limits are discarded here, whereas Unity's attributes
    /// keep them as fields for the inspector.
    /// </summary>
    public sealed class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    public sealed class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }

    public class AnimationClip : Object {
        public float length;
    }

    public class RuntimeAnimatorController : Object {
        public AnimationClip[] animationClips;
    }

    public struct AnimatorStateInfo {
        public float length;
    }

    // Play and CrossFade take effect at the animator's step after the coroutines; a cross-fade
    // then lasts its normalized part of the outgoing state's length.
    public class Animator : Component {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        private AnimationClip state, next, asked;
        private float fade, left;

        public void Play(string stateName) {
            CrossFade(stateName, 0f);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) {
            asked = Array.Find(runtimeAnimatorController.animationClips, clip => clip.name == stateName);
            fade = normalizedTransitionDuration;
        }

        /// <summary>
        /// The layer index is ignored because this animator has a single layer, unlike Unity, which
        /// keeps state per layer.
        /// </summary>
        public bool IsInTransition(int layerIndex) {
            return next != null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo { length = state?.length ?? 0f };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo { length = next?.length ?? 0f };
        }

        internal void Step(float deltaTime) {
            left -= deltaTime * speed;
            if (left <= 0f && next != null) {
                (state, next) = (next, null);
            }
            if (asked != null) {
                left = fade * (state?.length ?? 0f);
                if (left > 0f) {
                    next = asked;
                } else {
                    state = asked;
                }
                asked = null;
            }
        }
    }

    public class Mesh : Object {
        // Stand-in only: the host names the blend shapes here.
        public readonly List<string> blendShapeNames = new List<string>();

        public int blendShapeCount => blendShapeNames.Count;

        public int GetBlendShapeIndex(string blendShapeName) {
            return blendShapeNames.IndexOf(blendShapeName);
        }
    }

    public class SkinnedMeshRenderer : Component {
        public Mesh sharedMesh;
        private readonly Dictionary<int, float> weights = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index) {
            return weights.TryGetValue(index, out float weight) ? weight : 0f;
        }

        public void SetBlendShapeWeight(int index, float value) {
            weights[index] = value;
        }
    }

    /// <summary>
    /// A settable field here; in Unity, Collision.gameObject is a read-only property.
    /// </summary>
    public class Collision {
        public GameObject gameObject;
    }
}
