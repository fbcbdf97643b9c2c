/*
 * Calls library code directly, outside any player flow. It covers the tree-shaped save format's
 * round trips through files and bytes and its errors, a renamer that puts a hash of the content
 * into file names, mesh cutting, object pooling, the text table, and two scene helpers. Tree
 * builds the sample tree the save-format tests share, after CrossScene.InitialBECode. CaptureLog
 * swaps the log hook, so warnings and errors can be asserted as strings. Temporary folders keep
 * file tests away from the game's own save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BECodeLib;
using UnityEngine;
using Xunit;

public class PublicCallTests
{
	static List<string> CaptureLog()
	{
		var lines = new List<string>();
		Debug.logged = lines.Add;
		return lines;
	}

	static BECode Tree()
	{
		CrossScene.InitialBECode();
		var be = new BECode();
		// The root node is "robot" with value 0. WritePath makes the nodes along each path, so hp
		// and pos end up under /stats, and name sits beside it.
		be.AddNode<byte>("robot", 0);
		be.WritePath<int>("/stats/hp", 120);
		be.WritePath<string>("/name", "hammer");
		be.WritePath<Vector3>("/stats/pos", new Vector3(1, 2, 3));
		return be;
	}

	[Fact]
	public void BECodeSavesAndLoadsPlainAndBase64()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		BECode be = Tree();
		string longName = new string('n', 200);
		be.WritePath<decimal>("/stats/" + longName, 2.5m);
		be.Save(Path.Combine(dir, "plain.bytes"));
		be.Save(Path.Combine(dir, "text.bytes"), true);
		// The same checks run on both files, and the flag tells Load which encoding to expect.
		foreach (bool base64 in new[] { false, true })
		{
			var loaded = new BECode();
			loaded.Load(Path.Combine(dir, base64 ? "text.bytes" : "plain.bytes"), base64);
			int hp = 0;
			loaded.FindNode("/stats");
			// ReadSon reads a child of the node FindNode just made current.
			Assert.True(loaded.ReadSon("hp", ref hp));
			Assert.Equal(120, hp);
			Assert.Equal("stats", loaded.GetName());
			loaded.FindNode("/stats/pos");
			loaded.Read(out Vector3 pos);
			Assert.Equal(new Vector3(1, 2, 3), pos);
			// A later path through /stats leaves its value alone; a long name and a decimal load back.
			loaded.FindNode("/stats");
			loaded.Read(out byte stats);
			Assert.Equal(0, stats);
			loaded.FindNode("/stats/" + longName);
			loaded.Read(out decimal coins);
			Assert.Equal(2.5m, coins);
		}
		var fromBytes = new BECode();
		// Bytes already in memory load like a file. LoadBase64 then replaces the tree, whose 2
		// counts the nodes stats and name.
		fromBytes.Load(File.ReadAllBytes(Path.Combine(dir, "plain.bytes")));
		fromBytes.GetSon("name");
		fromBytes.Read(out string name);
		Assert.Equal("hammer", name);
		fromBytes.LoadBase64(File.ReadAllBytes(Path.Combine(dir, "text.bytes")));
		Assert.Equal(2, fromBytes.GetSonNum());
	}

	[Fact]
	public void BECodeReportsWrongNamesAndTypes()
	{
		List<string> log = CaptureLog();
		BECode be = Tree();
		Assert.Null(be.FindNode("/stats/mp"));
		Assert.Contains(log, l => l.StartsWith("Warning: cant' find node"));
		int hp = 0;
		be.FindNode("/stats");
		Assert.False(be.ReadSon("mp", ref hp));
		long asLong = 0;
		// hp was written as an int, so reading it into a long throws rather than converts.
		Assert.Throws<InvalidCastException>(() => be.ReadSon("hp", ref asLong));
		byte[] bad = { 1, (byte)'x', 0, 99, 0, 0, 0, 0, 0, 0 };
		// A short hand-made byte array that Load must refuse with InvalidDataException.
		Assert.Throws<InvalidDataException>(() => new BECode().Load(bad));
	}

	[Fact]
	public void MD5HelperRenamesAndFindsRobotFiles()
	{
		string dir = Directory.CreateTempSubdirectory().FullName, file = Path.Combine(dir, "ranger_old.bytes");
		File.WriteAllText(file, "abc");
		// The text after the underscore is replaced by a hash of the file's content, and the old
		// file no longer exists.
		string renamed = MD5Helper.Instance.ChangeFileName(file);
		Assert.Equal(Path.Combine(dir, "ranger_900150983CD24FB0D6963F7D28E17F72.bytes"), renamed);
		Assert.False(File.Exists(file));
		// GetShortName drops the underscore and what follows but keeps the folder. A name with no
		// underscore comes back unchanged.
		Assert.Equal(Path.Combine(dir, "ranger"), MD5Helper.Instance.GetShortName(renamed));
		Assert.Equal("ranger", MD5Helper.Instance.GetShortName("ranger"));
		// The search returns a bare file name, or null when no file has that short name.
		Assert.Equal(Path.GetFileName(renamed), MD5Helper.Instance.SearchShortName(dir, "ranger"));
		Assert.Null(MD5Helper.Instance.SearchShortName(dir, "hammer"));
	}

	static GameObj BoxPart()
	{
		GameObject go = Build.Box("hammer");
		return go.AddComponent<GameObj>();
	}

	[Fact]
	public void MeshCutterSplitsABoxAndReportsAMiss()
	{
		Game.Start();
		List<string> log = CaptureLog();
		GameObj obj = BoxPart();
		// The cut plane passes through x = 0.1 with normal +x. The first vertex of each mesh is
		// left out of the side checks, and the kept mesh's first vertex lies on the plane. Checks
		// use a 1e-4 tolerance.
		Assert.True(MeshCutter.Cut(obj, Vector3.right, new Vector3(0.1f, 0, 0), out GameObject part, out bool upend));
		Vector3[] kept = obj.GetComponent<MeshFilter>().mesh.vertices, cut = part.GetComponent<MeshFilter>().mesh.vertices;
		Assert.All(kept.Skip(1), v => Assert.True(v.x <= 0.1f + 1e-4f));
		Assert.All(cut.Skip(1), v => Assert.True(v.x >= 0.1f - 1e-4f));
		Assert.Equal(0.1f, kept[0].x, 3);
		Assert.True(upend);
		Assert.Equal("hammer_cut", part.name);
		// A plane at x = 2 misses the box, so the cut returns false with a null part and logs
		// cutfail.
		Assert.False(MeshCutter.Cut(BoxPart(), Vector3.right, new Vector3(2, 0, 0), out part, out upend));
		Assert.Null(part);
		Assert.Contains("cutfail", log);
	}
	[Fact]
	public void PiecePoolHandsOutFiveCopiesInTurnWithChildrenReset()
	{
		Game.Start();
		GameObject prefab = EngineHost.MakePrefab(Build.Obj("stone"));
		// The prefab gets two box children at x = 0 and x = 1, each with a Rigidbody.
		for (int i = 0; i < 2; i++) Build.Add<Rigidbody>(Build.Box("piece" + i, prefab.transform, new Vector3(i, 0, 0)));
		// The prefab is added six times, yet only five different copies are handed out, and the
		// sixth request returns the first copy again.
		for (int i = 0; i < 6; i++) PiecePool.Instance.AddPrefab(prefab);
		var handed = new List<GameObject>();
		for (int i = 0; i < 6; i++)
		{
			GameObject go = PiecePool.Instance.NewPrefab(prefab, new Vector3(0, 5, 0), Quaternion.identity);
			handed.Add(go);
			if (i == 5) break;
			// The children are moved and set moving so the reuse can show a reset. Child 1 returns
			// to its offset (1, 0, 0) plus the spawn point (0, 5, 0), giving (1, 5, 0), and child
			// 0 has zero velocity.
			go.transform.GetChild(1).localPosition = new Vector3(9, 9, 9);
			go.transform.GetChild(0).rigidbody.velocity = Vector3.one;
		}
		Assert.Equal(5, handed.Take(5).Distinct().Count());
		Assert.Same(handed[0], handed[5]);
		Assert.True(handed[5].activeSelf);
		Assert.Equal(new Vector3(1, 5, 0), handed[5].transform.GetChild(1).position);
		Assert.Equal(Vector3.zero, handed[5].transform.GetChild(0).rigidbody.velocity);
	}

	[Fact]
	public void LangReadsTheEnglishTableAndLogsAMissingKey()
	{
		Game.Start();
		List<string> log = CaptureLog();
		Assert.Equal("Drag the belt sideways to look through the parts.", Lang.W("Structure.Belt"));
		// A missing key returns null and logs an error naming the key.
		Assert.Null(Lang.W("help.belt"));
		Assert.Contains("Error: key=help.belt not exists!!!", log);
	}

	[Fact]
	public void PromptDlgShowsPausesAndOKRunsTheCallback()
	{
		// Shown over the title panel, in front of it.
		Game.Start("ManEditor");
		Host.Frames(5);
		bool ok = false;
		// Show returns the dialog, whose OK callback is set here. While it shows, time is stopped
		// and the back mask is drawn; OK undoes both.
		PromptDlg.Instance.Show("Saved", "Your robot is saved.").cbOnOK = () => ok = true;
		Assert.Equal("Your robot is saved.", Host.Find("/UICamera/PromptDlg/content").GetComponent<TextMesh>().text);
		Assert.Equal(0, Time.timeScale);
		Assert.True(BackMask.Instance.renderer.enabled);
		Host.Exec("tap /UICamera/PromptDlg/OK");
		Assert.True(ok);
		Assert.False(Host.Find("/UICamera/PromptDlg/OK").activeInHierarchy);
		Assert.Equal(1, Time.timeScale);
		Assert.False(BackMask.Instance.renderer.enabled);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void RobotPartsCopiesAKnownPartAndLogsAnUnknownOne()
	{
		Game.Start("Game 1");
		List<string> log = CaptureLog();
		RobotParts parts = UnityEngine.Object.FindObjectOfType<RobotParts>();
		// A known part comes back as an active clone at the origin with a MeleeObj. An unknown
		// name gives null and a logged message naming it.
		GameObject hammer = parts.CreatePrefab("hammer");
		Assert.Equal("hammer(Clone)", hammer.name);
		Assert.True(hammer.activeInHierarchy);
		Assert.Equal(Vector3.zero, hammer.transform.position);
		Assert.NotNull(hammer.GetComponent<MeleeObj>());
		Assert.Null(parts.CreatePrefab("laser"));
		Assert.Contains("没有这种类型的物体，无法创建：laser", log);
	}
}
