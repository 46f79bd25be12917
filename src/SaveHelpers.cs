/*
 * Writes one object to a fixed file under Application.persistentDataPath with BinaryFormatter, and
 * reads it back into a caller's variable by ref.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveHelpers
{
	public static void Save(object obj)
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream fp = File.Open(GetPath(), FileMode.OpenOrCreate);
		bf.Serialize(fp, obj);
		fp.Close();
	}

	public static void Load<T>(ref T curObject)
	{
		// A null variable is left untouched, and if the file is missing the caller's existing
		// value is kept as the default.
		if (curObject == null) return;
		if (File.Exists(GetPath()))
		{
			BinaryFormatter bf = new BinaryFormatter();
			FileStream fp = File.Open(GetPath(), FileMode.Open);
            curObject = (T)bf.Deserialize(fp);
			fp.Close();
		}
	}

	private static string GetPath()
	{
		return Path.Combine(Application.persistentDataPath, "LBA.WPS");
	}
}
