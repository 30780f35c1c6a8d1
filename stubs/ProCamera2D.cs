// Stand-in for the ProCamera2D plug-in (not the plug-in itself): a 2D camera that follows targets.
// Each LateUpdate it moves a share of the way toward the centre of its targets, weighted by each
// target's horizontal and vertical influence, and stops while it has none.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    [RequireComponent(typeof(Camera))]
    public class ProCamera2D : MonoBehaviour
    {
        const float followShare = 0.3f;
        static ProCamera2D _instance;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public static ProCamera2D Instance
        {
            get
            {
                if (_instance == null) _instance = FindObjectsOfType<ProCamera2D>().FirstOrDefault();
                return _instance;
            }
        }

        public Camera GameCamera { get { return GetComponent<Camera>(); } }

        /// <summary>
        /// This stub ignores duration and gives the target full influence at once. ProCamera2D
        /// instead raises a new target's influence to its maximum over that duration.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetInfluenceH = targetInfluenceH, TargetInfluenceV = targetInfluenceV, TargetOffset = targetOffset };
            CameraTargets.Add(target);
            return target;
        }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
        }

        void LateUpdate()
        {
            var targets = CameraTargets.Where(t => t.TargetTransform != null).ToList();
            float weightH = targets.Sum(t => t.TargetInfluenceH), weightV = targets.Sum(t => t.TargetInfluenceV);
            var position = transform.position;
            if (weightH > 0f) position.x = Follow(position.x, targets.Sum(t => (t.TargetTransform.position.x + t.TargetOffset.x) * t.TargetInfluenceH) / weightH);
            if (weightV > 0f) position.y = Follow(position.y, targets.Sum(t => (t.TargetTransform.position.y + t.TargetOffset.y) * t.TargetInfluenceV) / weightV);
            transform.position = position;
        }

        static float Follow(float current, float target)
        {
            return Mathf.Abs(target - current) < 0.01f ? target : current + (target - current) * followShare;
        }
    }
}

namespace Com.LuisPedroFonseca.ProCamera2D.Shakes { }
