// Shared by the tests: each starts the host afresh with an empty save folder of its own.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	public static string Start(string firstLevel = "preScene")
	{
		string dir = Path.Combine(Path.GetTempPath(), "robotlab-tests", Path.GetRandomFileName());
		Host.Start(dir, firstLevel);
		return dir;
	}
}
