/*
 * Ranged weapon part. Fire checks its cooldown and fuel, aims along the robot's aim ray with
 * random spread, and picks the nearest hit that is not part of the firing robot. It then launches
 * the bullet from the muzzle toward that point, applies recoil and copies damage settings to the
 * bullet. Weapons add themselves to the member's weapons list, save their key binding, and trigger
 * ResetWeapons when disabled outside the editor.
 */
using UnityEngine;

public class Weapon : BodyObj
{
    public float strength;
    public GameObject bulletType;
    public float baseBreakRate;
    public float shieldBreakRate;
    /// <summary>
    /// Static, so all weapons share one mask; it excludes Shoulder, BodyObj, Ignore Raycast and
    /// MeleeObj.
    /// </summary>
    static int layers = 0;

    public KeyCode keyCode = KeyCode.Mouse1;
    public float energyCost = 10f;
    public float bulletSpeed = 10f;
    public float baseDamage = 1;
    public float shockRate = 0.1f;
    public float randomRate = 0.1f;
    public float shootElapse = 1f;

    float lastShootTime;

    protected override void Awake()
    {
        base.Awake();
        layers = ~(
            (1 << LayerMask.NameToLayer("Shoulder")) |
            (1 << LayerMask.NameToLayer("BodyObj")) |
            (1 << LayerMask.NameToLayer("Ignore Raycast")) |
            (1 << LayerMask.NameToLayer("MeleeObj")));
    }

    public override void Start()
    {
        if (boolStart) return;
        base.Start();
        GetComponent<AttachObj>().boolAttachble = false;

        if (CrossScene.Instance.state == CrossScene.State.Game)
        {
            Destroy(Instantiate(bulletType) as GameObject);
        }
    }

    public bool IsEnoughFuel()
    {
        return member.IsEnoughFuel(energyCost * Difficult);
    }

    public virtual void Fire()
    {
        if (!enabled) return;
        // The timestamp is stored before the fuel check, so a shot refused for lack of fuel still
        // starts the cooldown.
        if (Time.time - lastShootTime < shootElapse) return;
        lastShootTime = Time.time;
        if (member)
        {
            if (!IsEnoughFuel())
            {
                WarrningUI.Instance.SetText("Not Enough Fuel", true);
                return;
            }
            member.CostFuel(energyCost * Difficult);
            bodyMove.Slow(1f, 0.3f);
            bodyMove.legRigid.GetComponent<Rotator>().angle = Vector3.zero;
        }

        // The muzzle lies one mesh-bounds length along the local z axis.
        Vector3 firePoint = trans.TransformPoint(new Vector3(0, 0, GetComponent<MeshFilter>().mesh.bounds.size.z));

        Vector3 aimDir = bodyMove.aimRaySet.rotation * Vector3.up;
        // The spread is added to a unit direction, so randomRate 0.1 tilts the aim by up to about
        // 5.7 degrees.
        aimDir += Random.onUnitSphere * randomRate;
        Ray ray = new Ray(bodyMove.aimRaySet.position,aimDir);
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, layers);

        float minDis = Mathf.Infinity;
        int minIndex = -1;
        // Keeps the nearest hit, skipping colliders that belong to the firing robot so the shot
        // cannot target its own parts.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].distance < minDis)
            {
                GameObj gameObj = hits[i].collider.GetComponent<GameObj>();
                if (gameObj && gameObj.member == member) continue;
                minDis = hits[i].distance;
                minIndex = i;
            }
        }

        Quaternion fireRot = Quaternion.LookRotation(aimDir);
        if (minIndex >= 0)
        {
            // Aims from the muzzle at the hit point so the bullet converges on where the aim ray
            // landed; with no hit, it flies along aimDir.
            fireRot = Quaternion.LookRotation(hits[minIndex].point - firePoint);
        }
        Fire(firePoint, fireRot);
        // Only the robot followed by RobotUI shakes the camera.
        if (RobotUI.Instance && RobotUI.Instance.member == member)
        {
            SmoothCamera.Instance.Shake(shockRate * aimDir);
        }
    }

    public override void OnCalculateAll()
    {
        base.OnCalculateAll();
        // This list feeds RobotAI's weapon count, burst chance and random weapon choice.
        m_member.weapons.Add(this);
    }

    public virtual GameObject Fire(Vector3 pos, Quaternion rot)
    {
        GameObject bullet =
            Instantiate(bulletType, pos, rot) as GameObject;

        // Bullets that hit nothing are removed after 20 seconds.
        Destroy(bullet, 20);

        bullet.rigidbody.AddForce(rot * Vector3.forward * bulletSpeed, ForceMode.VelocityChange);

        var attachedBody = collider.attachedRigidbody;
        if(attachedBody)
        {
            // Recoil is an acceleration opposite to the shot, so it ignores the body's mass.
            Vector3 force = -strength * (rot * Vector3.forward);
            attachedBody.AddForce(force, ForceMode.Acceleration);
        }

        BulletObj bullentObj = bullet.GetComponent<BulletObj>();
        bullentObj.teamMember = member;
        bullentObj.body = member ? member.transform : null;
        bullentObj.baseDamage = baseDamage;
        bullentObj.Level = Level;
        bullentObj.baseBreakRate = baseBreakRate;
        bullentObj.shieldBreakRate = shieldBreakRate;

        return bullet;
    }

    void OnRobotDie()
    {
        enabled = false;
    }

    public virtual void OnKeyDown()
    {
        if (member.bodyMove.CanMove()) Fire();
    }

    public virtual void OnKeyUp()
    {

    }

    public override void Save(BECodeLib.BECode be)
    {
        base.Save(be);
        // The key is stored as a ushort and restored only when the keyCode node is present.
        be.AddNode("keyCode", (ushort)keyCode);
    }

    public override void Load(BECodeLib.BECode be)
    {
        base.Load(be);
        ushort key = 0;
        if (be.ReadSon("keyCode", ref key)) keyCode = (KeyCode)key;
    }

    public override void Disable()
    {
        base.Disable();
        enabled = false;

        // In the ManEditor state the member's weapon list is left untouched.
        if (CrossScene.Instance.state != CrossScene.State.ManEditor)
        {
            m_member.ResetWeapons();
        }
    }

    public override void BreakFromParent(Vector3 n)
    {
        base.BreakFromParent(n);
        BreakFromParent();

        rigidbody.SetDensity(1f);
        rigidbody.mass = rigidbody.mass;
    }
}
