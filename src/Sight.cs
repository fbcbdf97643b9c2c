/*
 * Laser sight. In each physics step it casts a ray along the part's local up axis, ignoring the
 * Bullet and Ignore Raycast layers, and stores the hit as aimPoint. It then points the line at the
 * hit, stretches the line renderer to it and places the spot there. Start registers this transform
 * as bodyMove.aimRaySet, which Weapon.Fire uses as its aim ray.
 */
using UnityEngine;

public class Sight : BodyObj
{
    Transform spot;
    static int layers = 0;
    LineRenderer lineRender;
    Transform line;
    public Vector3 aimPoint;

    protected override void Awake()
    {
        base.Awake();
        layers = ~((1 << LayerMask.NameToLayer("Bullet")) | (1 << LayerMask.NameToLayer("Ignore Raycast")));
    }

    public override void Start()
    {
        base.Start();
        line = trans.Find("line");
        lineRender = line.GetComponent<LineRenderer>();
        spot = trans.Find("spot");

        bodyMove.aimRaySet = trans;

        lineRender.SetPosition(0, Vector3.zero);
    }

    void FixedUpdate()
    {
        Vector3 dir = trans.rotation * Vector3.up;
        Ray ray = new Ray(line.position, dir);
        RaycastHit hit;
        bool boolHit = Physics.Raycast(ray, out hit, Mathf.Infinity, layers);
        if (!boolHit)
        {
            // With no hit, the line collapses to zero length and the spot returns to the line
            // origin; aimPoint keeps its last value.
            lineRender.SetPosition(1, Vector3.zero);
            spot.position = line.position;
            return;
        }
        aimPoint = hit.point;
        line.LookAt(hit.point);
        lineRender.SetPosition(1, Vector3.forward * hit.distance);
        // The spot is pulled 1% of the way back toward the line origin so it sits just off the
        // surface it marks.
        spot.position = hit.point + (line.position - hit.point) * 0.01f;
        spot.rotation = Quaternion.LookRotation(hit.normal, trans.up);
    }
}
