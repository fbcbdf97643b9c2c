/*
 * Computes an uppercase hex MD5 of a file's bytes and renames files to a "name_hash.bytes" form.
 * Helpers strip that suffix again and find a file in a folder by name substring. ChangeFileName
 * hashes the file at its current path before moving it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
public class MD5Helper
{
    static MD5Helper instance;
    public MD5Helper() { }
    public static MD5Helper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MD5Helper();
            }
            return instance;
        }
    }
    public string GetMD5(string file)
    {
        FileStream get_file = new FileStream(file, FileMode.Open, FileAccess.Read);
        byte[] get_byte = new byte[get_file.Length];
        // The whole file is read into memory, with its length cast to int.
        get_file.Read(get_byte, 0, (int)get_file.Length);
        get_file.Close();

        MD5CryptoServiceProvider get_md5 = new MD5CryptoServiceProvider();

        string get_string = BitConverter.ToString(get_md5.ComputeHash(get_byte));
        // BitConverter gives dash-separated byte pairs such as "9E-10-…". Removing the dashes
        // leaves 32 hex characters.
        get_string = get_string.Replace("-", "");
        return get_string;
    }
    public string GetShortName(string file)
    {
        string name;
        // A name containing ".bytes" is cut at its last '_', so "data_ABC.bytes" gives "data".
        if (file.LastIndexOf(".bytes") >= 0)
	    {
            name = file.Substring(0, file.LastIndexOf('_'));            
	    }
        else
        {
            name = file;
        }
        
        return name;
    }
    public string ChangeFileName(string file)
    {
        string md5= GetMD5(file);
        string name;
        // Any text after the last '_' is dropped. For example, "dir/data_OLD.bytes" becomes
        // "dir/data_<md5>.bytes", and "my_file.txt" becomes "my_<md5>.bytes".
        if (file.LastIndexOf('_')>=0)
        {
            name = file.Substring(0, file.LastIndexOf('_'));
        }
        else
        {
            name = file;
        }
        
        string filename = name + "_" + md5 + ".bytes";

        if (file != filename)
        {
            // An existing file at the target name is deleted first, because File.Move fails when
            // the destination exists.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.Move(file, filename);
        }
        return filename;

    }

    public string SearchShortName(string path, string shortname)
    {
        DirectoryInfo folder = new DirectoryInfo(path);
        FileInfo[] files = folder.GetFiles();
        foreach (FileInfo f in files)
        {
            // This is a plain substring match, and the first hit in GetFiles order wins. Only the
            // file name is returned, not the path, and null is returned when nothing matches.
            if (f.Name.IndexOf(shortname) >= 0)
            {
                return f.Name;
            }
        }
        
        return null;

    }
}
