using UnityEngine;
using System.IO;
using BECodeLib;

/// <summary>
/// The save file: one BECode tree under Application.persistentDataPath, written to disk after every
/// WriteFile. A new save holds only the "lang" node that Lang reads.
/// </summary>
public class GameSave
{
	static GameSave instance;
	public static GameSave Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GameSave();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// The tutorial robots copied from Resources/tutorial into a new robots folder, so a first game
	/// has robots to choose.
	/// </summary>
	static readonly string[] tutorialRobots = {"basic_5DC6299FE5866F716E79328147FA6E73", "hammer2_27F471EBC77027D0CD3EB664A1FEC853"};
	
	/// <summary>
	/// The folder of robot files, made with the tutorial robots in it the first time it is asked for.
	/// </summary>
	public static string robotsDir
	{
		get
		{
			string dir = Application.persistentDataPath + "/robots";
			if(!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
				foreach(string robot in tutorialRobots)
				{
					TextAsset ta = Resources.Load("tutorial/" + robot) as TextAsset;
					File.WriteAllBytes(dir + "/" + robot + ".bytes", ta.bytes);
				}
			}
			return dir;
		}
	}
	
	public BECode be;
	string filename;
	
	GameSave()
	{
		// Saving needs BECode's custom types registered, whoever asks for the save first.
		CrossScene.InitialBECode();
		filename = Application.persistentDataPath + "/save.bytes";
		be = new BECode();
		if(File.Exists(filename))
		{
			be.Load(filename);
		}
		else
		{
			be.AddNode<byte>("save", 0);
			be.AddNode<int>("lang", (int)Lang.LanguageType.English);
			be.Save(filename);
		}
	}
	
	/// <summary>
	/// Reads the node at path, e.g. "/parts/hammer/level", into v; v keeps its value when the node is
	/// missing. The node must hold exactly a T.
	/// </summary>
	public void ReadFile<T>(string path, ref T v)
	{
		if(be.FindNode(path, false) != null)
		{
			be.Read<T>(out v);
		}
	}
	
	/// <summary>
	/// Writes v at path, making any missing nodes, and saves the file at once.
	/// </summary>
	public void WriteFile<T>(string path, T v)
	{
		be.WritePath<T>(path, v);
		be.Save(filename);
	}
}
