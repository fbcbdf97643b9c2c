// Stand-in for the engine's Resources: every file under the Resources folder (src/Resources, copied
// beside the program) is a TextAsset named by its path without the extension.
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		// The folder read; the host or a test may point it elsewhere.
		public static string root = Path.Combine(System.AppContext.BaseDirectory, "Resources");

		static TextAsset Read(string file)
		{
			return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
		}
		static string[] Files(string dir, string name)
		{
			return Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).ToArray() : new string[0];
		}

		public static Object Load(string path)
		{
			string file = Files(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path)).FirstOrDefault();
			return file == null ? null : Read(file);
		}

		// A file's asset, or every asset in a folder.
		public static Object[] LoadAll(string path)
		{
			string full = Path.Combine(root, path);
			string[] files = Directory.Exists(full) ? Directory.GetFiles(full) : Files(Path.GetDirectoryName(full), Path.GetFileName(full));
			return files.OrderBy(f => f).Select(Read).ToArray();
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}
}
