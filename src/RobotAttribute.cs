/*
 * Drives a pentagon chart of a robot's stats. Show stores the RobotMember and reshapes the
 * PentagonValue mesh from health, power, fuel, weight, and the summed Difficult of weapons and
 * melees. In Test state it also writes the absolute values to the labels. SetAddition copies that
 * shape into PentagonAdd with growth on each axis to preview a part. SetAddHP and SetAddWeight
 * write the preview labels. Mesh references are found in Start, so Show cannot run before Start.
 */
using UnityEngine;

/// <summary>
/// 显示机器人整体属性（五边形）的UI
/// </summary>
public class RobotAttribute : MonoBehaviour {

    public static RobotAttribute Instance { get; private set; }
    private MeshFilter pentagonAdd;
    private MeshFilter pentagonValue;
    private MeshFilter oriPentagon;
    public TextMesh addHPText;
    public TextMesh addPowerText;
    public TextMesh addFuelText;
    public TextMesh weightText;
    public TextMesh attackText;
    private RobotMember member;

	void Awake () {
        Instance = this;
	}
	
	void Start () {
        pentagonAdd = transform.Find("PentagonAdd").GetComponent<MeshFilter>();
        pentagonValue = transform.Find("PentagonValue").GetComponent<MeshFilter>();
        oriPentagon = transform.Find("Back").GetComponent<MeshFilter>();
	}

    void OnClickUpgradeWeight(int index)
    {
        // Forwards to MainUI's point button handler, ignoring the index.
        MainUI.Instance.OnClickPointButton(null);
    }

	private void OnHide () {
        Show(null);
	}

    private void OnShow()
    {
        Show(GameObject.Find("/Body").GetComponent<RobotMember>());
    }
	
    /// <summary>
    /// 强行重新刷新显示
    /// </summary>
    public void Refresh()
    {
        Show(member);
    }

    /// <summary>
    /// 显示一个机器人的属性
    /// </summary>
    public void Show(RobotMember member)
    {
        this.member = member;
        // Null hides the panel.
        if (!member)
        {
            // Deactivates the whole panel; Refresh keeps it hidden while no member is stored.
            gameObject.SetActiveRecursively(false);
            return;
        }
        ChangeMesh(pentagonValue.mesh,
            member.maxHealth,
            member.maxPower,
            member.maxFuel,
            member.weight);

        // member is non-null here, so this always activates the panel.
        gameObject.SetActiveRecursively(member != null);
        if(MainUI.Instance.state == MainUI.State.Test)
        {
            // Test state hides the preview overlay and shows weight as "weight/MaxPoints".
            pentagonAdd.renderer.enabled = false;
            addHPText.text = member.maxHealth.ToString("F0");
            addPowerText.text = member.maxPower.ToString("F0");
            addFuelText.text = member.maxFuel.ToString("F0");
            weightText.text = member.weight.ToString("F0") + "/" + MainUI.Instance.MaxPoints;
            float attack = 0;
            // Attack is the sum of Difficult over all weapons and melees, as in ChangeMesh.
            foreach (var p in member.weapons)
            {
                attack += p.Difficult;
            }
            foreach (var p in member.melees)
            {
                attack += p.Difficult;
            }
            attackText.text = attack.ToString("F0");
        }
    }

    /// <summary>
    /// 重新设置五边形外框
    /// </summary>
    private void ChangeMesh(Mesh mesh, float hp, float power, float fuel, float weight)
    {
        float attack = 0;
        foreach (var p in member.weapons)
        {
            attack += p.Difficult;
        }
        foreach (var p in member.melees)
        {
            attack += p.Difficult;
        }
        // Each stat is divided by a fixed reference: 120 health, 50 power, 40 fuel, MaxPoints
        // weight and 2 attack.
        float[] values = new float[5] { hp / 120f, power / 50f, fuel / 40f, weight / MainUI.Instance.MaxPoints,
            attack / 2f
        };
        float max = float.MinValue;
        foreach (float f in values)
        {
            if (f > max) max = f;
        }
        // Halving the divisor puts the largest stat at half the outline. Values of 1.0 and 0.5
        // give a max of 2, so the vertices sit at 0.5 and 0.25 of the outline.
        max /= 0.5f;
        Vector3[] verts = mesh.vertices;
        Vector3[] outlineVerts = oriPentagon.sharedMesh.vertices;
        for (int i = 0; i < values.Length; i++)
        {
            // Vertices 0 to 4 of the mesh must match the first five outline vertices in the same
            // order.
            verts[i] = outlineVerts[i] * values[i] / max;
        }
        // Mesh.vertices returns a copy, so the edited array has to be assigned back.
        mesh.vertices = verts;
    }

    public void SetAddition(float hp, float power, float fuel, float weight)
    {
        Vector3[] vs = pentagonValue.mesh.vertices;
        // Each axis grows by its ratio capped at 2, so a vertex can at most triple; vertex 4,
        // attack, is left as is.
        vs[0] *= (1 + Mathf.Min(2, hp / member.maxHealth));
        vs[1] *= (1 + Mathf.Min(2, power / member.maxPower));
        vs[2] *= (1 + Mathf.Min(2, fuel / member.maxFuel));
        // A weight addition of 60 against a robot weight of 120 scales vertex 3 by 1.5.
        vs[3] *= (1 + Mathf.Min(2, weight / member.weight));
        pentagonAdd.renderer.enabled = true;
        pentagonAdd.mesh.vertices = vs;
    }

    public void SetAddWeight(float value)
    {
        weightText.gameObject.active = true;
        // Shows "weight/MaxPoints" with a second line "+value" only for positive values.
        weightText.text = member.weight.ToString("F0") + "/" + MainUI.Instance.MaxPoints + (value > 0 ? "\n+" + value.ToString("F0") : string.Empty);
    }

    public void SetAddHP(float value)
    {
        addHPText.gameObject.active = true;
        // Shows the added HP over the robot's max health, as in "10/100".
        addHPText.text = value.ToString("F0") + "/" + member.maxHealth.ToString("F0");
    }
}
