/*
 * Birth point for AI robots that picks a random robot file for each spawn. Start collects every
 * file in GameSave.robotsDir whose name contains .bytes, or only robotFile when one is set, then
 * loads the first body if lives remain. Each death picks a new file before the base respawn and
 * then fires cbOnDie.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class RandomBirth : NetBirthPoint
{
    public delegate void CBOnDie();

    public CBOnDie cbOnDie;

    List<FileInfo> robotFiles;

    protected virtual void Start()
    {
        robotFiles = new List<FileInfo>();
        if (robotFile.Length == 0)
        {
            DirectoryInfo dir = new DirectoryInfo(GameSave.robotsDir);
            FileInfo[] fileInfos = dir.GetFiles();
            foreach (FileInfo f in fileInfos)
            {
                if (f.Name.IndexOf(".bytes") >= 0)
                {
                    robotFiles.Add(f);
                }
            }
        }
        else
        {
            robotFiles.Add(new FileInfo(robotFile));
        }

        // The integer Random.Range excludes its maximum, so the index falls in 0..Count-1. Only
        // the file name is kept, and it is re-rooted under robotsDir.
        string selectedName = robotFiles[Random.Range(0, robotFiles.Count)].Name;
        robotFile = GameSave.robotsDir + "/" + selectedName;

        if (lifeNum > 0) Load();
    }

    public void SetDefaultRobot(string fileName)
    {
        if (fileName.Length <= 0) return;

        robotFiles = new List<FileInfo>();
        robotFiles.Add(
            new FileInfo(GameSave.robotsDir + "/" + fileName)
        );
    }

    protected override void Load()
    {
        base.Load();
        // After base.Load, RobotAI is attached and AI control is forced, whatever boolAI the base
        // applied.
        body.AddComponent<RobotAI>();
        RobotMember robotMember = body.GetComponent<RobotMember>();
        if (boolCameraFollow) RobotUI.Instance.member = robotMember;
        robotMember.boolAI = true;
        robotMember.bodyMove.boolControl = false;
    }

    public override void OnBirthRobotDie(RobotMember member)
    {
        if (lifeNum > 1)
        {
            string selectedName = robotFiles[Random.Range(0, robotFiles.Count)].Name;
            robotFile = GameSave.robotsDir + "/" + selectedName;
            base.OnBirthRobotDie(member);
        }
        lifeNum--;

        if (cbOnDie != null)
        {
            cbOnDie();
        }
    }
}
