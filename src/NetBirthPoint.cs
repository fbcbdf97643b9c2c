/*
 * Spawns a robot body at this transform and respawns it after death while lives remain. Load
 * instantiates the body prefab, passes this point, team and robot file to BodyState.Initial,
 * copies the yaw, and sets AI or player control. OnBirthRobotDie clears the body and starts a
 * two-second wait, then fires cbOnReload and reloads only if more than one life is left.
 */
using UnityEngine;

public class NetBirthPoint : MonoBehaviour
{
    public delegate void CBOnReLoad();

    public int lifeNum = 1;
    public string robotFile;
    public Team team;
    public bool boolCameraFollow=false;
    public bool boolAI = false;
    protected GameObject body;

    public CBOnReLoad cbOnReload;

    public float level=0;

    int score = 0;
    int kills = 0;
    int death = 0;

    public void NetInitial(string filename)
    {
        robotFile = filename;
        Load();
    }

    protected virtual void Load()
    {
        body =
            Instantiate(RobotObjSelectUI.Instance.bodyPrefab, transform.position, Quaternion.identity) as GameObject;
        RobotMember robotMember = body.GetComponent<RobotMember>();
        robotMember.boolAI = boolAI;

        body.GetComponent<BodyState>().Initial(this, team, robotFile);
        body.GetComponent<RobotMove>().rotY = transform.rotation.eulerAngles.y;

        if (boolAI)
        {
            GameObj[] objs = body.GetComponentsInChildren<GameObj>();
            foreach (GameObj o in objs)
            {
                o.Level = level;
            }
        }

        robotMember.bodyMove.boolControl = !boolAI;
        robotMember.team = team;
    }

    protected System.Collections.IEnumerator Load(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (cbOnReload != null) cbOnReload();
        // The reload is checked before the decrement, so with lifeNum 2 one more body spawns and
        // lifeNum drops to 1, while with lifeNum 1 nothing spawns.
        if (lifeNum > 1) Load();
        lifeNum--;
    }

    public virtual void OnBirthRobotDie(RobotMember member)
    {
        body = null;
        StartCoroutine(Load(2f));
    }
}
