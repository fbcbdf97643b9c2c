/*
 * Shows the selected part's stats as upgradeable rows and draws leader lines from UI elements to
 * the part. Show first clears old rows, lines and RobotAttribute's addition labels. It then fills
 * rows according to the MainUI state and the part's type, and passes the part's contribution to
 * RobotAttribute's pentagon and labels. Each line starts at a UI point mapped into the main
 * camera's space, and LateUpdate keeps its far end on its target. Rows with a Button3D open an
 * upgrade confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 显示对象属性及升级按钮的UI
/// </summary>
public class PartsAttribute : AttributeUI {

    public static PartsAttribute Instance { get; private set; }
    public Texture2D level;
    public Texture2D damage;
    public Texture2D rangeDamage;
    public Texture2D cutBody;
    public Texture2D cutShield;
    public Texture2D duable;
    /// <summary>
    /// Stored so that Refresh and the upgrade click act on the part shown last.
    /// </summary>
    private GameObj parts;
    public GameObject linePrefab;
    private struct Line
    {
        public LineRenderer line;
        public Transform from;
        public Transform to;
        /// <summary>
        /// from is always the line's own transform, and to is the object its far end follows.
        /// </summary>
        public bool boolToWorld;
    }
    private List<Line> lines = new List<Line>();

	void Awake () {
        Instance = this;
	}
	
    /// <summary>
    /// 强制刷新显示
    /// </summary>
    public void Refresh()
    {
        // With no stored part, this just clears the panel.
        Show(parts);
    }

    /// <summary>
    /// 显示一个对象的属性
    /// </summary>
    public void Show(GameObj parts)
    {
        this.parts = parts;
        // Clearing before the null check means Show(null) leaves an empty panel.
        Clear();
        if (!parts)
        {
            return;
        }

        // In Anim state no rows are built; there is only a line from the joint button if that
        // button is active.
        if (MainUI.Instance.state == MainUI.State.Anim)
        {
            if (RotateBall.Instance.jointBtn.gameObject.active)
            {
                AddLine(RotateBall.Instance.jointBtn.transform.position);
            }
        }
        else
        {
            // Outside Anim state the attack label is hidden.
            AddValue(0, RobotAttribute.Instance.attackText);
            if(parts is ConnectParts)
            {
                ConnectParts cp = parts as ConnectParts;
                // The added stats are weighted before SetAddition divides them by the robot's
                // maxima and caps them. An HPAdd of 10 becomes 50, and against a maxHealth of 100
                // it grows the HP vertex by 1.5 times.
                RobotAttribute.Instance.SetAddition(
                    cp.HPAdd * 5,
                    cp.basePowerAdd * 2,
                    cp.baseFuelAdd * 2,
                        cp.GetComponent<AttachObj>().GetWeight() * 20
                    );
                if (cp.HPAdd > 0)
                {
                    RobotAttribute.Instance.SetAddHP(cp.HPAdd);
                }
                if (cp.HPAdd > 0)
                {
                    // The line is anchored one label height ahead, along world forward, of the
                    // label's center.
                    AddLine(RobotAttribute.Instance.addHPText.renderer.bounds.center +
                        RobotAttribute.Instance.addHPText.renderer.bounds.size.y * Vector3.forward);
                }
                AddValue(cp.PowerAdd, RobotAttribute.Instance.addPowerText);
                if (cp.PowerAdd > 0)
                {
                    AddLine(RobotAttribute.Instance.addPowerText.renderer.bounds.center +
                        RobotAttribute.Instance.addPowerText.renderer.bounds.size.y * Vector3.forward);
                }
                AddValue(cp.FuelAdd, RobotAttribute.Instance.addFuelText);
                if (cp.FuelAdd > 0)
                {
                    AddLine(RobotAttribute.Instance.addFuelText.renderer.bounds.center +
                        RobotAttribute.Instance.addFuelText.renderer.bounds.size.y * Vector3.forward);
                }
            }
            else
            {
                // Parts that don't connect only grow the weight axis of the preview.
                RobotAttribute.Instance.SetAddition(
                    0,
                    0,
                    0,
                    parts.GetComponent<AttachObj>().GetWeight() * 20
                    );
                if (parts is MeleeObj)
                {
                    MeleeObj melee = (MeleeObj)parts;
                    if (melee.baseDamage > 0)
                    {
                        // Rows show the base stat times Difficult, so a baseDamage of 5 at
                        // Difficult 2 shows 10.
                        ShowValue(damage, melee.baseDamage * melee.Difficult).GetComponent<Button3D>().onClick = OnClickUpgrade;
                    }
                    if (melee.baseBreakRate > 0)
                    {
                        ShowValue(cutBody, melee.baseBreakRate * melee.Difficult).GetComponent<Button3D>().onClick = OnClickUpgrade;
                    }
                    if (melee.shieldBreakRate > 0)
                    {
                        ShowValue(cutShield, melee.shieldBreakRate * melee.Difficult).GetComponent<Button3D>().onClick = OnClickUpgrade;
                    }
                }
                else if (parts is Weapon)
                {
                    Weapon weapon = (Weapon)parts;
                    // Range damage is shown even at zero, and it gets no upgrade handler.
                    ShowValue(rangeDamage, weapon.baseDamage * weapon.Difficult);
                    if (weapon.baseBreakRate > 0)
                    {
                        ShowValue(cutBody, weapon.baseBreakRate * weapon.Difficult).GetComponent<Button3D>().onClick = OnClickUpgrade;
                    }
                    if (weapon.shieldBreakRate > 0)
                    {
                        ShowValue(cutShield, weapon.shieldBreakRate * weapon.Difficult).GetComponent<Button3D>().onClick = OnClickUpgrade;
                    }
                }
                else if (parts is ShieldLauncher)
                {
                    ShieldLauncher sl = parts as ShieldLauncher;
                    // The energy level is synced before durability is read from it.
                    sl.energy.Level = sl.Level;
                    ShowValue(duable, sl.energy.GetDurable()).GetComponent<Button3D>().onClick = OnClickUpgrade;
                }
            }
            // The level row is added last for every part type.
            ShowValue(this.level, parts.Level).GetComponent<Button3D>().onClick = OnClickUpgrade;

            RobotAttribute.Instance.SetAddWeight(parts.GetComponent<AttachObj>().GetWeight());
            if (parts.GetComponent<AttachObj>().GetWeight() > 0)
            {
                AddLine(RobotAttribute.Instance.weightText.renderer.bounds.center +
                    RobotAttribute.Instance.weightText.renderer.bounds.size.y * Vector3.forward);
            }
        }
    }

    void OnClickUpgrade(Button3D b)
    {
        AttachObj a = parts.GetComponent<AttachObj>();
        // OK calls OnUpgrade of the part that was shown when the row was clicked.
        QuestionDlg.Instance.Show("Updrade Parts", "Upgrade " + a.title + "\nwith " + a.GetUpgradeCoin() + " Coins?").cbOnOK = parts.OnUpgrade;
    }

    void AddValue(float value, TextMesh mesh)
    {
        // Values of zero or less hide the label; 2.6 shows as "+3".
        mesh.gameObject.active = value > 0;
        if (value > 0)
        {
            mesh.text = "+" + value.ToString("F0");
        }
    }

    protected override Transform ShowValue(Texture2D icon, float value, float off)
    {
        Transform t = base.ShowValue(icon, value, off);
        // Each row's line starts at the left edge of its mesh, on the row's center line.
        AddLine(t.TransformPoint(new Vector3(-t.GetComponent<MeshFilter>().mesh.bounds.extents.x, 0, 0)));
        return t;
    }

    void AddLine(Vector3 pos)
    {
        // The point is projected through the UI camera and then unprojected at the same screen
        // position and depth by the main camera, so the line appears over the UI element.
        pos = CommonPrefabs.Instance.cameraUI.WorldToScreenPoint(pos);
        pos = CommonPrefabs.Instance.cameraMain.ScreenToWorldPoint(pos);
        LineRenderer lr = ((GameObject)Instantiate(linePrefab)).GetComponent<LineRenderer>();
        lr.transform.position = pos;
        // Parenting under the main camera's parent makes the line move with the camera rig.
        lr.transform.parent = CommonPrefabs.Instance.cameraMain.transform.parent;
        lr.transform.localRotation = Quaternion.identity;
        // Point 1 sits 0.03 units to the local right; LateUpdate sets point 2 to the target.
        lr.SetPosition(1, Vector3.right * 0.03f);
        Line l = new Line();
        l.line = lr;
        l.from = lr.transform;
        // With no focused AttachObj, the line points at the belt's active selection instead of the
        // part.
        if (!AttachObj.focusObj)
        {
            l.to = SelectItem.ActiveItem.transform;
        }
        else
        {
            l.to = parts.transform;
        }
        lines.Add(l);
    }

    private void LateUpdate()
    {
        foreach (var l in lines)
        {
            // Targets that have been destroyed are skipped, not errors.
            if (!l.to)
            {
                continue;
            }
            // The target is converted into the line object's local space each frame, so the end
            // follows a moving target.
            l.line.SetPosition(2, l.from.worldToLocalMatrix.MultiplyPoint3x4(l.to.position));
        }
    }

    protected override void Clear()
    {
        base.Clear();

        foreach (var l in lines)
        {
            Destroy(l.line.gameObject);
        }
        lines = new List<Line>();

        // Clear also hides all four RobotAttribute addition labels.
        AddValue(0, RobotAttribute.Instance.addHPText);
        AddValue(0, RobotAttribute.Instance.addPowerText);
        AddValue(0, RobotAttribute.Instance.addFuelText);
        AddValue(0, RobotAttribute.Instance.weightText);
    }
}
