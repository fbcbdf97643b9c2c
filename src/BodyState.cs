/*
 * Builds and saves a robot body through BECode. Initial reads the code from a file or a Resources
 * asset and hands it to Load, which restores the colors, replaces the Shoulder subtree by loading
 * from the Leg attachment, then restores animation and recalculates the member. Save writes the
 * colors, the Leg tree and the animation in that order. Start runs once and turns off collisions
 * between every pair of non-mesh child colliders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BECodeLib;



public class BodyState : MonoBehaviour
{
	private bool boolStart;
	public string robotType;
	public string creatorName;
	bool boolRandomColor;
	List<Rotator> joints = new List<Rotator>();
	public NetBirthPoint birthPoint;
	
	public Color32 mainColor = new Color32(255, 0, 0, 255);
	public Color32 subColor = new Color32(0, 255, 0, 255);
	public Color32 emmitColor = new Color32(255, 255, 0, 255);
	public string filename;
	static System.Random rnd = new System.Random();

	void Awake()
	{
		name = "Body";
	}

	public void Start()
	{
		if (boolStart) return;
		boolStart = true;

		if (CrossScene.Instance.state == CrossScene.State.ManEditor)
		{
			AnimSetUI.Instance.animSet = GetComponent<AnimSet>();
		}
		IgnoreCollide();
	}

	public void Save(BECodeLib.BECode be)
	{
		// Empties the joint list so later AddJointToList calls number from zero again.
		ClearJointList();
        GetComponent<RobotMember>().ClearGameObjs();
		be.AddNode("mainColor", mainColor);
		be.AddNode("subColor", subColor);
		be.AddNode("emmitColor", emmitColor);
		transform.FindChild("Leg").GetComponent<AttachObj>().Save(be);
		GetComponent<AnimSet>().Save(be);
        
    }

	public void RandomizeColors()
	{
		mainColor = GetRandomColor();
		subColor = GetRandomColor();
		emmitColor = GetRandomColor();
		boolRandomColor = true;
	}

	public void Load(BECodeLib.BECode be)
	{
		be.ReadSon("creator", ref creatorName);
		// Colors chosen by RandomizeColors win over the stored ones.
		if (!boolRandomColor)
		{
			be.ReadSon("mainColor", ref mainColor);
			be.ReadSon("subColor", ref subColor);
			be.ReadSon("emmitColor", ref emmitColor);
		}
		Transform leg = transform.Find("Leg");
		RobotMember robotMember = GetComponent<RobotMember>();
		robotMember.ClearGameObjs();

		// AI bodies get fresh random colors, overriding any just read.
		if (robotMember.boolAI) RandomizeColors();
		be.GetSon("obj");
        Transform oldShoulder = transform.Find("Shoulder");
		oldShoulder.GetComponent<AttachObj>().Delete();
		// Renaming and unparenting the old Shoulder keeps the Find below from returning it, so
		// only a Shoulder created by the Leg load is picked up.
		oldShoulder.name = "todel";
		oldShoulder.parent = null;
		leg.GetComponent<AttachObj>().Load(be);
		Transform shoulder = transform.Find("Shoulder");
		if (shoulder)
		{
			GetComponent<RobotMove>().SetShoulder(shoulder);
			shoulder.GetComponent<Rotator>().boolRecord = false;
		}
		GetComponent<AnimSet>().Load(be);
		robotMember.CalculateAll();
		if (robotMember.boolAI) StartCoroutine(IEnumeratorAddAI());
	}

	Color32 GetRandomColor()
	{
		// Next(256) gives 0 to 255 for each channel; alpha is always opaque.
		int r = rnd.Next(256);
		int g = rnd.Next(256);
		int b = rnd.Next(256);
		return new Color32((byte)r, (byte)g, (byte)b, 255);
	}

	IEnumerator IEnumeratorAddAI()
	{
		// RobotAI is added one fixed step after loading rather than during it.
		yield return new WaitForFixedUpdate();
		gameObject.AddComponent<RobotAI>();
    }

	public void IgnoreCollide()
	{
		// Mesh colliders are left out; each remaining pair gets collisions turned off, so 4
		// colliders give 6 IgnoreCollision calls.
		Collider[] childs = GetComponentsInChildren<Collider>();
		List<Collider> list = new List<Collider>();
		for(int i = 0; i < childs.Length; i++)
		{
			if (childs[i] is MeshCollider) continue;
			list.Add(childs[i]);
		}
		childs = list.ToArray();
		for (int i = 0; i < childs.Length - 1; i++)
		{
			for(int j = i + 1; j < childs.Length; j++)
			{
				if (childs[i].enabled == false)
				{
					Debug.LogError("c=" + childs[i].name);
				}
				if (childs[j].enabled == false)
				{
					Debug.LogError("c=" + childs[j].name);
				}
				Physics.IgnoreCollision(childs[i], childs[j], true);
			}
		}
	}

	void ClearJointList()
	{
		joints.Clear();
	}

	public void AddJointToList(Rotator joint)
	{
		// The index equals the joint's position in the list: 0, 1, 2 in order of adding.
		joint.index = joints.Count;
		joints.Add(joint);
	}
	
	public void Initial(string file, Team team)
	{
        filename = file;
        BECodeLib.BECode be = new BECodeLib.BECode();
        // A path containing ".bytes" is read as a file; anything else is a Resources path whose
        // first asset must be a TextAsset.
        if (file.IndexOf(".bytes") >= 0)
        {            
            be.Load(file);
        }
        else
        {
            be.Load((Resources.LoadAll(file)[0] as TextAsset).bytes);
        }

        tag = "Body";
        RobotMember member = GetComponent<RobotMember>();
        Load(be);

        if (CrossScene.Instance.state != CrossScene.State.ManEditor)
        {
            AttachObj.DisableAll(transform);
        }

		GetComponent<BodyMove>().enabled = true;
		member.team = team;
		// View-team bodies are never listed in RobotList.
		if (team != Team.View && RobotList.Instance) RobotList.Instance.Add(team, member);
	}

    public string Save()
    {
        // An empty name becomes robotsDir/new_; a name without ".bytes" keeps the part after its
        // first slash, so "Robots/Alpha" becomes robotsDir/Alpha. Names with ".bytes" are kept as
        // they are.
        if (filename.Length == 0)
        {
            filename = GameSave.robotsDir + "/new_";
        }
        else if (filename.IndexOf(".bytes")<0)
        {
            filename = GameSave.robotsDir + "/" + filename.Substring(filename.IndexOf("/") + 1);
        }
        BECodeLib.BECode be = new BECodeLib.BECode();
        be.AddNode("root", "robot");
        Save(be);
        be.Save(filename);
        // The path from MD5Helper is both stored and returned.
        return filename = MD5Helper.Instance.ChangeFileName(filename);
    }

    public void Initial(NetBirthPoint birthPoint, Team team, string file)
    {
        // birthPoint is set before Initial runs Load, and creator is set after it.
        this.birthPoint = birthPoint;
        filename = file;
        Initial(filename, team);
        RobotMember rm = GetComponent<RobotMember>();
        rm.creator = birthPoint;
    }
}
