// Stand-in for Unity (UnityEngine, UnityEngine.AI, UnityEngine.UI, TMPro): navigation, animation, camera and UI.
// Navigation walks straight to the destination; the animator keeps its parameters and plays nothing; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        internal Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// A parameter that was never set throws KeyNotFoundException in this stub, whereas Unity's
        /// Animator logs a warning and returns false.
        /// </summary>
        public bool GetBool(string name) => parameters[name];
        /// <summary>
        /// The trigger stays true here until something sets it again, whereas Unity resets a
        /// trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 local = new Vector3((pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public int avoidancePriority = 50;
        public Vector3 velocity { get; private set; }
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void ResetPath() => destination = null;

        // walks straight at its own height, facing where it walks
        internal override void Tick(float deltaTime)
        {
            velocity = Vector3.zero;
            if (destination == null || deltaTime == 0)
            {
                return;
            }
            Vector3 way = destination.Value - transform.position;
            way.y = 0;
            float step = Math.Min(speed * deltaTime, way.magnitude);
            if (step > 0)
            {
                velocity = way.normalized * (step / deltaTime);
                transform.position += velocity * deltaTime;
                transform.rotation = Quaternion.LookRotation(way);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }
}
