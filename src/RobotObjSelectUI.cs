/*
 * Holds the robot part prefabs and helpers for saved robots. CreatePrefab instantiates a part at
 * the origin by name. GetRobotFiles lists the saved robot files in GameSave.robotsDir.
 * GetSelectRobot checks the stored "/robot select" name against that list; RobotSelectUI uses it
 * to pick its starting robot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[AddComponentMenu("UI/RobotObjSelectUI")]
public class RobotObjSelectUI : MonoBehaviour {
	public GameObject bodyPrefab;
	public List<GameObject> commonPrefabs;
	public List<GameObject> weaponPrefabs;
	public List<GameObject> corePrefabs;

    public static RobotObjSelectUI Instance {get; private set;}
	void Awake() {
		Instance = this;
	}
	
	/// <summary>
	/// Searches common, then weapon, then core, so when two lists share a name the first match
	/// wins. "Shoulder" is copied from the body prefab's child. An unknown name logs a message and
	/// returns a new empty GameObject, not null.
	/// </summary>
	public GameObject CreatePrefab(string name) {
		foreach(var common in commonPrefabs) {
			if(common.name == name) {
				return (GameObject)Instantiate (common, new Vector3 (0, 0, 0), common.transform.rotation);
			}
		}
		
		foreach(var weapon in weaponPrefabs) {
			if(weapon.name == name) {
				return (GameObject)Instantiate (weapon, new Vector3 (0, 0, 0), weapon.transform.rotation);
			}
		}
		
		foreach(var core in corePrefabs) {
			if(core.name == name) {
				return (GameObject)Instantiate (core, new Vector3 (0, 0, 0), core.transform.rotation);
			}
		}
		
		if(name == "Shoulder")
			return (GameObject)Instantiate (bodyPrefab.transform.Find("Shoulder").gameObject, new Vector3 (0, 0, 0), bodyPrefab.transform.Find("Shoulder").rotation);
	
		print ("没有这种类型的物体，无法创建：" + name);
		return new GameObject ();
	}
	
	public List<FileInfo> GetRobotFiles() {
		List<FileInfo> files = new List<FileInfo>();
		DirectoryInfo info = new DirectoryInfo (GameSave.robotsDir);
        FileInfo[] fileInfo = info.GetFiles();
		foreach(var file in fileInfo) {
			// IndexOf matches ".bytes" anywhere in the name, not only as the extension.
			if(file.Name.IndexOf(".bytes") >= 0) {
				files.Add(file);
			}
		}
		return files;
	}
	
	/// <summary>
	/// Returns the stored name if it is still in the list. If it is stored but missing, falls back
	/// to the first file (or empty when there are none) and writes that back. If nothing is stored,
	/// returns the first file's name without saving it. Example: stored "a.bytes" with files
	/// [b.bytes] returns and saves "b.bytes".
	/// </summary>
	public string GetSelectRobot(List<FileInfo> robotFiles) {
		string robotSelect = string.Empty;
		GameSave.Instance.ReadFile<string> ("/robot select", ref robotSelect);
		if(robotSelect.Length > 0) {
			foreach(var file in robotFiles) {
				if(file.Name == robotSelect) {
					return robotSelect;
				}
			}
			Debug.Log ("select robot:" + robotSelect + " is lost!");
			if(robotFiles.Count > 0) robotSelect = robotFiles [0].Name;
			else robotSelect = string.Empty;
			GameSave.Instance.WriteFile<string> ("/robot select", robotSelect);
		}
		else if(robotFiles.Count > 0) {
			robotSelect = robotFiles[0].Name;
		}
		return robotSelect;
	}
}
