/*
 * Lets a movable lab piece return to its starting pose and fade to black and back. Awake records
 * the local pose the piece started in, each material's starting colour, and the parent and poses
 * of each outline renderer, then subscribes to grab events. When a grab begins, the outline
 * renderers stay behind at the start pose as a green guide. With SnapPose, a coroutine also turns
 * the guide yellow near that pose and, on release nearby, tweens the piece home through
 * ResetComponentPose. Grab end puts the outline renderers back under their parents.
 */
using System.Collections;
using System.Collections.Generic;
using AlsaZo.Tweening;
using UnityEngine;
using Ximmerse.RxVRInteraction;

namespace AlsaZo.SciExp
{
    public class ExpComponent : MonoBehaviour
    {
        private static List<ExpComponent> expComponents = new List<ExpComponent>();

        /// <summary>
        /// -1 marks the _Color ID as not yet looked up; the first Awake of any instance fills it in
        /// for all instances.
        /// </summary>
        private static int kColorProperty = -1;

        public bool SnapPose;

        private Grabable grabable;

        private SyncIdentity syncIdentity;

        private SyncTransform syncT;

        public bool IsDarkened;

        /// <summary>
        /// Maps material instances from Renderer.materials to their starting colour. Only materials
        /// with a _Color property are added, so every key can be tweened.
        /// </summary>
        private Dictionary<Material, Color> ColorMap = new Dictionary<Material, Color>();


        public bool IsAtBirthPosition = true;

        [SerializeField, DisableEditing]
        private bool isAwakePoseWritten;

        [SerializeField, DisableEditing]
        private Vector3 awakePosition;

        [SerializeField, DisableEditing]
        private Quaternion awakeRotation;

        /// <summary>
        /// Start pose in local space. It is the target of ResetComponentPose and of the snap
        /// distance checks.
        /// </summary>
        private Pose awakePose;

        private Outline outlineComponent;

        private OutlineOnTouch outlineOnTouch;

        /// <summary>
        /// outlinedGameObjects, outlineGameObjectParent, awakeLocalPoses and awakeGlobalPoses are
        /// filled together in Awake, so index i in each list refers to the same outline renderer.
        /// </summary>
        private List<Transform> outlineGameObjectParent = new List<Transform>();

        private List<Pose> awakeLocalPoses = new List<Pose>();

        private List<Pose> awakeGlobalPoses = new List<Pose>();

        private List<GameObject> outlinedGameObjects = new List<GameObject>();

        public bool IsBeingGrabbed;

        /// <summary>
        /// Set while the return tween runs, so a second ResetComponentPose call during that tween
        /// returns at once.
        /// </summary>
        private bool IsResetingPose;

        private void Awake()
        {
            if (kColorProperty == -1)
            {
                kColorProperty = Shader.PropertyToID("_Color");
            }
            // awake pose
            if (isAwakePoseWritten)
            {
                awakePose = new Pose(awakePosition, awakeRotation);
            }
            else
            {
                awakePose = new Pose(transform.localPosition, transform.localRotation);
            }
            expComponents.Add(this);

            // Build color map
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                foreach (var mat in r.materials)
                {
                    // Such a material is logged and left out of ColorMap, so the colour tweens
                    // never touch it.
                    if (!mat.HasProperty(kColorProperty))
                    {
                        Debug.LogFormat(mat, "Problem with material: {0}, no main color property", mat.name);
                        continue;
                    }
                    ColorMap.Add(mat, mat.color);
                }
            }

            // grabable
            grabable = GetComponent<Grabable>();
            if (grabable)
            {
                grabable.OnGrabBegin += Grabable_OnGrabBegin;
                grabable.OnGrabEnd += Grabable_OnGrabEnd;
            }

            // outline
            outlineComponent = GetComponent<Outline>();
            if (outlineComponent)
            {
                outlineOnTouch = GetComponent<OutlineOnTouch>();
                // Each outline renderer's object, parent, local pose and world pose are stored so
                // the grab handlers can detach it and later put it back.
                for (int i = 0, n = outlineComponent.renderers.Length; i < n; i++)
                {
                    var renderer = outlineComponent.renderers[i];
                    outlinedGameObjects.Add(renderer.gameObject);
                    outlineGameObjectParent.Add(renderer.transform.parent);
                    awakeLocalPoses.Add(renderer.transform.GetPose(Space.Self));
                    awakeGlobalPoses.Add(renderer.transform.GetPose(Space.World));
                }
            }
        }

        private void Start()
        {
            // If no SyncIdentity is found, syncIdentity and syncT stay null. OnDestroy then skips
            // the unsubscribe, and ResetComponentPose skips the ownership check.
            if (!SyncIdentity.Get(gameObject, out syncIdentity))
            {
                Debug.LogErrorFormat(gameObject, "Sync identity of game object : {0} not found !", gameObject);
                return;
            }

            syncT = syncIdentity.GetComponent<SyncTransform>();
            syncT.OnSyncTransformChanged += SyncT_OnSyncTransformChanged;
        }

        private void OnDestroy()
        {
            expComponents.Remove(this);

            if (grabable)
            {
                grabable.OnGrabBegin -= Grabable_OnGrabBegin;
                grabable.OnGrabEnd -= Grabable_OnGrabEnd;
            }

            if (syncT)
            {
                syncT.OnSyncTransformChanged -= SyncT_OnSyncTransformChanged;
            }

            // The per-renderer material instances made in Awake go with the piece.
            foreach (var mat in ColorMap.Keys)
            {
                Destroy(mat);
            }
        }

        private void SyncT_OnSyncTransformChanged(GameObject obj)
        {
            IsAtBirthPosition = false;
        }

        private void Grabable_OnGrabEnd(PlayerHand hand, Grabable _grabable)
        {
            IsAtBirthPosition = false;
            IsBeingGrabbed = false;
            ReparentOutlineComponents();
        }

        private void Grabable_OnGrabBegin(PlayerHand hand, Grabable _grabable)
        {
            IsAtBirthPosition = false;
            IsBeingGrabbed = true;

            // Runs before the snap coroutine starts, so the guide is already green when the first
            // colour check runs.
            KeepOutlineDisplayedAtBirthPose();

            if (SnapPose)
            {
                StartCoroutine(SnapPoseUpdate());
            }
        }




        [InspectFunction]
        public void DarkenComponent()
        {
            IsDarkened = true;
            foreach(var pair in ColorMap)
            {
                // Each call tweens from the stored starting colour to black with duration 0.5,
                // whatever colour the material shows at that moment. LightenComponent runs the
                // reverse.
                pair.Key.TweenColor(pair.Value, new Color(0, 0, 0), 0.5f, Shader.PropertyToID("_Color"));
            }
        }

        [InspectFunction]
        public void LightenComponent()
        {
            IsDarkened = false;
            foreach (var pair in ColorMap)
            {
                pair.Key.TweenColor(new Color(0,0,0), pair.Value, 0.5f, Shader.PropertyToID("_Color"));
            }
        }


        /// <summary>
        /// Tweens the piece back to its local start pose with duration 0.15. It first checks, in
        /// order: this node owns it, no one holds it, it is not still unmoved and near the start
        /// pose, and no return tween is already running. As async void it cannot be awaited, so
        /// exceptions are logged here.
        /// </summary>
        public async void ResetComponentPose()
        {
            try
            {
                if (syncIdentity && syncIdentity.IsOwnedByOtherNode)
                {
                    // not the owner, so it may not be moved here
                    return;
                }

                if (IsBeingGrabbed)
                {
                    // don't reset if being held by a player
                    return;
                }
                
                // Avoid reset if already at birth position and does not need updating
                if (IsAtBirthPosition && !CheckPoseDiffToAwakePose())
                {
                    return;
                }
                
                if (IsResetingPose)
                {
                    return;
                }

                IsResetingPose = true;
                float time = 0.15f;
                await transform.TweenToPositionAndRotation(awakePose.position, awakePose.rotation, Space.Self, time);
                IsResetingPose = false;

            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        private bool CheckPoseDiffToAwakePose()
        {
            // Position counts as changed past a squared distance of 0.01, which is 0.1 units; an
            // offset of 0.08 gives 0.0064 and counts as unchanged. Rotation counts as changed past
            // 1.5 degrees.
            bool posDiff = Vector3.SqrMagnitude(awakePose.position - transform.localPosition) > 0.01f;
            bool rotDiff = Quaternion.Angle(awakePose.rotation, transform.localRotation) > 1.5f;
            return posDiff || rotDiff;
        }

        [InspectFunction]
        private void KeepOutlineDisplayedAtBirthPose()
        {
            // Unparents each outlined object and pins it at its world pose from Awake, so while
            // the piece is held the outline stays where the piece started. Touch outlining is
            // switched off and the outline forced on in green.
            for (int i = 0; i < outlinedGameObjects.Count; i++)
            {
                var outlined = outlinedGameObjects[i];
                outlined.transform.parent = null;
                outlined.transform.SetPose(awakeGlobalPoses[i], Space.World);
            }
            if (outlineOnTouch)
            {
                outlineOnTouch.enabled = false;
            }
            if (outlineComponent)
            {
                outlineComponent.enabled = true;
                outlineComponent.OutlineColor = Color.green;
            }

        }

        [InspectFunction]
        private void ReparentOutlineComponents()
        {
            for (int i = 0; i < outlinedGameObjects.Count; i++)
            {
                // The parent is restored before the local pose is set, since that local pose is
                // only meaningful relative to that parent.
                var outlined = outlinedGameObjects[i];
                outlined.transform.parent = outlineGameObjectParent[i];
                outlined.transform.SetPose(awakeLocalPoses[i], Space.Self);
            }
            if (outlineOnTouch)
            {
                outlineOnTouch.enabled = true;
            }
            if (outlineComponent)
            {
                outlineComponent.enabled = false;
                outlineComponent.OutlineColor = Color.white;
            }
        }

        /// <summary>
        /// Each frame while the piece is held, the outline is yellow within 0.3 units and 10
        /// degrees of the start pose, and green otherwise. After release the same test decides the
        /// snap: 0.2 units and 5 degrees off calls ResetComponentPose.
        /// </summary>
        private IEnumerator SnapPoseUpdate()
        {
            while (grabable.isGrabbed)
            {
                if (Vector3.Distance(transform.localPosition, awakePose.position) <= 0.3f 
                    && Quaternion.Angle(transform.localRotation, awakePose.rotation) <= 10)
                {
                    if (outlineComponent)
                    {
                        outlineComponent.OutlineColor = Color.yellow;
                    }
                }
                else
                {
                    if (outlineComponent)
                    {
                        outlineComponent.OutlineColor = Color.green;
                    }
                }
                
                yield return null;
            }

            if (Vector3.Distance(transform.localPosition, awakePose.position) <= 0.3f
                && Quaternion.Angle(transform.localRotation, awakePose.rotation) <= 10)
            {
                ResetComponentPose();
                
            }
        }
    }
}
