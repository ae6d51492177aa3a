using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using UnityEngine;

public static class XMLUtils
{
	/// <summary>
	/// Reads an XML text asset whose root holds one element an entry, each deserialized as T, and
	/// keys the entries by their id field.
	/// </summary>
	public static Dictionary<string, T> LoadDatabase<T> (string path)
	{
		var database = new Dictionary<string, T> ();
		TextAsset asset = Resources.Load<TextAsset> (path);

		if (asset == null)
		{
			Debug.LogErrorFormat ("XMLUtils::LoadDatabase - no file found at {0}", path);
			return database;
		}

		FieldInfo idField = typeof(T).GetField ("id");

		foreach (XElement element in XDocument.Parse (asset.text).Root.Elements ())
		{
			var serializer = new XmlSerializer (typeof(T), new XmlRootAttribute (element.Name.LocalName));
			T entry = (T)serializer.Deserialize (element.CreateReader ());

			database.Add ((string)idField.GetValue (entry), entry);
		}

		return database;
	}
}
