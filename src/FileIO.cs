/*
 * Saves an object as JSON text with Unity's JsonUtility and reads it back, opening and closing a
 * stream on each call. Writing overwrites whatever file is at the path.
 */
using UnityEngine;
using System.IO;

public class FileIO {

    public static void ObjectToJSONFile<T> (string path, T objectToPersist) {
		StreamWriter sr = new StreamWriter (path);
		string objectJSON = JsonUtility.ToJson (objectToPersist);
		sr.Write (objectJSON);
		sr.Close();
	}

	public static T JSONFileToObject<T>(string path) {
		string progressString = ReadTextFile(path);
        T objectFromJSON = JsonUtility.FromJson<T> (progressString);
		return objectFromJSON;
	}
	
	public static string ReadTextFile(string path) {
		StreamReader sr = new StreamReader (path);
		string readFileToString = sr.ReadToEnd ();
		sr.Close();
		return readFileToString;
	}
}
