/*
 * Keeps one list of robots per team, indexed by the integer value of Team, and a single static
 * Instance set in Awake that other code calls to add, kill and look up robots.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

//队伍  记录所有的机器人队伍
public class RobotList : MonoBehaviour{
	/// <summary>
	/// Indexed by (int)Team, so Team.Blue and Team.Red must both be below 2.
	/// </summary>
	private List<RobotMember>[] teams = new List<RobotMember>[2];
	/// <summary>
	/// Holds the bodies of dead robots so that at most two stay in the scene.
	/// </summary>
	private Queue<GameObject> deadQueue = new Queue<GameObject>();
	public List<RobotMember> blueTeam;
	public List<RobotMember> redTeam;
	public static RobotList Instance {get; private set;}
	
	void Awake(){
		Instance = this;
		for(int i = 0; i < Instance.teams.Length; i++){
			teams[i] = new List<RobotMember>();
		}
		// These public fields point at the same list objects as teams, so Add and Kill show
		// through them.
		blueTeam = teams[(int)Team.Blue];
		redTeam = teams[(int)Team.Red];
	}
	
	
	public void Add(Team team, RobotMember member){
		teams[(int)team].Add(member);
	}
	public void Kill(Team team, RobotMember member){
		// With two bodies already queued, the oldest is destroyed first; the third death leaves
		// two queued.
		if(deadQueue.Count >= 2){
			GameObject go = deadQueue.Dequeue();
			if(go){
				Destroy(go);
			}
		}
		deadQueue.Enqueue(member.gameObject);
		teams[(int)team].Remove(member);
	}
	
	public List<RobotMember> GetMembers(Team team){
		return teams[(int)team];
	}
	
	public uint GetRealPlayeNum(){
		uint count = 0;
		foreach(RobotMember member in teams[(int)Team.Blue]){
			if(!member.boolAI){ count++; }
		}
		foreach(RobotMember member in teams[(int)Team.Red]){
			if(!member.boolAI){ count++; }
		}
		return count;
	}
	
	/// <summary>
	/// Blue is searched before Red, and the first match wins; null means no robot has that index.
	/// </summary>
	public RobotMember FindMemberByRandomIndex(int randomIndex){
		foreach(RobotMember member in teams[(int)Team.Blue]){
			if(member.randomIndex == randomIndex){
				return member;
			}
		}
		foreach(RobotMember member in teams[(int)Team.Red]){
			if(member.randomIndex == randomIndex){
				return member;
			}
		}
		return null;
	}
}
