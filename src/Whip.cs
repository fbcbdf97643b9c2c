/*
 * Whip part that, when planted, builds a chain of n segments from whipPrefab. Each segment is
 * joined to the previous one, and the first to this part, by a ConfigurableJoint with locked
 * position, limited swing and a mass-scaled spring drive. Segments are registered with the member
 * and kept in a list, so rescaling, dragging, disabling, deletion and breaking can update them
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class Whip : BodyObj
{
    public GameObject whipPrefab;
    public int n = 2;
    Vector3 prefabScale;

    public float springRate = 50f;
    private List<GameObj> segments = new List<GameObj>();

    protected override void Awake()
    {
        base.Awake();
        prefabScale= whipPrefab.transform.localScale;
    }

    /// <summary>
    /// The offset is this part's mesh length times lossyScale.x, plus index segment lengths. For
    /// example, a part length of 1 with segments 0.5 long at scale 1 places index 0 at 1 and index
    /// 1 at 1.5 along forward.
    /// </summary>
    Vector3 GetAttachPosition(int index)
    {
        float distance = ((trans.GetComponent<MeshFilter>().mesh.bounds.size.z) * trans.lossyScale.x +
            index * (whipPrefab.GetComponent<MeshFilter>().sharedMesh.bounds.size.z) * prefabScale.x * GetComponent<AttachObj>().scale);
        return trans.position + distance * trans.localToWorldMatrix.MultiplyVector(Vector3.forward).normalized;
    }

    void Attach(int index, GameObj oldObj, out GameObj newObj)
    {
        Vector3 pos = GetAttachPosition(index);
        newObj = (Instantiate(whipPrefab, pos, trans.rotation) as GameObject).GetComponent<GameObj>();
        segments.Add(newObj);
        member.AddGameObj(newObj);

        newObj.trans.parent = FindBody();

        newObj.rigidbody.SetDensity(1f);
        newObj.rigidbody.mass = newObj.rigidbody.mass;
        ConfigurableJoint newJoint = newObj.gameObject.AddComponent<ConfigurableJoint>();

        // Links to the previous link's rigidbody, so the joints form a chain back to this part.
        newJoint.connectedBody = oldObj.collider.attachedRigidbody;

        newJoint.anchor = Vector3.zero;
        newJoint.axis = Vector3.forward;

        newJoint.xMotion = newJoint.yMotion = newJoint.zMotion = ConfigurableJointMotion.Locked;
        // Swing about the y and z axes is limited to 89 degrees; axial twist is left at the joint
        // default.
        newJoint.angularYMotion = newJoint.angularZMotion = ConfigurableJointMotion.Limited;
        SoftJointLimit limit = new SoftJointLimit();
        limit.limit = 89f;
        newJoint.angularYLimit = newJoint.angularZLimit = limit;
        newJoint.rotationDriveMode = RotationDriveMode.Slerp;
        JointDrive drive = new JointDrive();
        drive.mode = JointDriveMode.Position;
        // Tying the spring to segment mass keeps the stiffness relative to size; ResetScale
        // recomputes it after rescaling.
        drive.positionSpring = newObj.rigidbody.mass * springRate;
        drive.maximumForce = Mathf.Infinity;
        newJoint.slerpDrive = drive;

        // Projection snaps segments back when the joint error grows, which keeps the chain from
        // stretching apart.
        newJoint.projectionMode = JointProjectionMode.PositionAndRotation;
        newJoint.configuredInWorldSpace = false;
    }

    public override void ResetScale(float scale)
    {
        base.ResetScale(scale);
        for(int i = 0; i < segments.Count; i++)
        {
            segments[i].ResetScale(scale);
            segments[i].trans.localScale = prefabScale * scale;

            segments[i].rigidbody.SetDensity(1f);
            segments[i].rigidbody.mass = segments[i].rigidbody.mass;
            JointDrive drive = segments[i].GetComponent<ConfigurableJoint>().slerpDrive;
            drive.positionSpring = segments[i].rigidbody.mass * springRate;
            segments[i].GetComponent<ConfigurableJoint>().slerpDrive = drive;
            // Rescaling changes segment lengths, so every segment is laid out straight again along
            // this part's forward axis.
            ResetMatrix(i);
        }
    }

    void ResetMatrix(int i)
    {
        segments[i].trans.position = GetAttachPosition(i);
        segments[i].trans.rotation = trans.rotation;
        ConfigurableJoint joint = segments[i].GetComponent<ConfigurableJoint>();
        joint.anchor = Vector3.zero;
        joint.axis = Vector3.forward;
    }

    public override void OnPlant()
    {
        base.OnPlant();
        GameObj oldObj = this, newObj = null;
        // create segments
        for (int i = 0; i < n; ++i) {
            Attach(i, oldObj, out newObj);
            oldObj = newObj;
            newObj = null;
        }
    }

    void OnGameObjectDelete()
    {
        for (int i = 0; i < segments.Count; i++)
        {
            Destroy(segments[i].gameObject);
        }
    }

    public override void Disable()
    {
        base.Disable();
        for (int i = 0; i < segments.Count; i++)
        {
            segments[i].Disable();
        }
    }

    public override void BreakFromParent(Vector3 n)
    {
        base.BreakFromParent(n);
        // Only the first segment's joint attaches to this part, so removing it frees the chain
        // while its links stay joined.
        if (segments[0].GetComponent<ConfigurableJoint>()) Destroy(segments[0].GetComponent<ConfigurableJoint>());
    }

    /// <summary>
    /// Dragging re-lays all segments in line with the part's new position and rotation.
    /// </summary>
    void OnDragPosition()
    {
        for (int i = 0; i < segments.Count; i++)
        {
            ResetMatrix(i);
        }
    }
}
