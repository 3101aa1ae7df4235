// Stand-in for the ProCamera2D camera plugin (ProCamera2D, CameraTarget, ProCamera2DNumericBoundaries):
// records the camera targets, the last position it was moved to and the numeric boundaries. Nothing moves.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D instance;

        /// <summary>The camera in the scene; one is created (with numeric boundaries) when there is none.</summary>
        public static ProCamera2D Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<ProCamera2D>();
                if (instance == null)
                {
                    var go = new GameObject("ProCamera2D");
                    instance = go.AddComponent<ProCamera2D>();
                    go.AddComponent<ProCamera2DNumericBoundaries>();
                }
                return instance;
            }
        }

        private List<CameraTarget> targets = new List<CameraTarget>();
        public List<CameraTarget> CameraTargets { get { return targets; } }

        /// <summary>Where MoveCameraInstantlyToPosition last put the camera.</summary>
        public Vector2 Position { get; private set; }

        void Awake() { if (instance == null) instance = this; }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            var t = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            targets.Add(t);
            return t;
        }

        public void RemoveAllCameraTargets(float duration = 0f) { targets.Clear(); }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos) { Position = cameraPos; }
    }

    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f, TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float TopBoundary, BottomBoundary, LeftBoundary, RightBoundary;
    }
}
