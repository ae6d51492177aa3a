/*
 * Serializes a SaveObject to indented JSON under Unity's persistent data path, stamped with a
 * random salt and a SHA-256 hash of the JSON plus that salt. Save hashes the object with both
 * fields cleared, then stores them and writes; Validate re-parses the text in the shape of its
 * version, clears the two fields and recomputes the hash. Load validates first and only then
 * upgrades old versions through Patch. Write keeps the previous file as a ".bak" copy, and
 * timestamps use the round-trip "O" format in both directions.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Globalization; 
using System.Linq;

public class SaveUtil 
{
	public const Int32 SaveObjectVersion = 3;

	public static void Save(String filename, SaveObject so)
	{
		so.version = SaveObjectVersion;
		so.timestamp = SaveUtil.GetTimestamp(DateTime.Now);
		// Salt and hash are cleared before hashing so the hashed JSON matches what Validate
		// rebuilds after nulling them.
		so.salt = null;
		so.hash = null;

		String salt = SaveUtil.GetSalt();
		String hash = SaveUtil.GetHash(JsonUtility.ToJson(so, true), salt);

		so.salt = salt;
		so.hash = hash;

		String savePath = Path.Combine(SaveUtil.GetPersistentDataPath(), filename);
		SaveUtil.Write(savePath, JsonUtility.ToJson(so, true));
	}
	
	public static SaveObject Load(String filename, Action<SaveObject> onSuccess = null, Action<LoadError> onFailure = null)
	{
		var path = Path.Combine(SaveUtil.GetPersistentDataPath(), filename);

		String data = SaveUtil.Read(path);
		var so = JsonUtility.FromJson<SaveObject>(data);

		if (so != null)
		{
			// Validation uses the version stored in the file and runs before Patch, because the
			// hash covers the unpatched data.
			if (!Validate(so.version, data))
			{
				if (onFailure != null) onFailure(new LoadError(LoadError.ErrorType.ValidationError, "Save file validation failed. It may have been tampered with."));
				return null;
			}
			Patch(so);
			if (onSuccess != null) 
			{
				onSuccess(so);
			}
			return so;
		}
		else
		{
			if (onFailure != null) onFailure(new LoadError(LoadError.ErrorType.NoFileFoundError, "No saved file found."));
			return null;
		}
	}

	public static bool HasSaveFile(String filename)
	{
		var path = Path.Combine(SaveUtil.GetPersistentDataPath(), filename);
		bool hasSaveFile = false;
		// Does a full Load; only a success that passes validation marks the file as present.
		SaveUtil.Load(path, (so) => { hasSaveFile = true; }, null);
		return hasSaveFile;
	}

	// PRIVATE
	
	static void Write(string path, string data)
	{
		if (File.Exists(path))
		{
			// make a backup
			String bkupPath = path + ".bak";
			// File.Move throws if the destination exists, so the old backup is deleted first.
			if (File.Exists(bkupPath)) 
			{
				File.Delete(bkupPath);
			}
			File.Move(path, bkupPath);
			File.WriteAllText(path, data, Encoding.UTF8);
		}
		else
		{
			File.WriteAllText(path, data, Encoding.UTF8);
		}
	}
	
	static string Read(string path)
	{
		if (File.Exists(path))
		{
			return File.ReadAllText(path, Encoding.UTF8);
		}
		return null;
	}

	static void Patch(SaveObject so)
	{
		// These are sequential ifs rather than else-ifs, so a version 1 object also passes through
		// the version 2 block.
		if (so.version == 1)
		{
			// patch to v2: add new monument & cave visits saves
			so.version = 2;
			so.monumentsVisited = new MetaSaveObject[0];
			so.cavesCompleted = new MetaSaveObject[0];
		}
		
		if (so.version == 2)
		{
			// patch to v3: add sub index
			so.mainQuestSubIndex = -1;
			so.sideQuestSubIndex = -1;
		}

		if (so.version == SaveObjectVersion)
		{
			// no patching needed
		}
	}

	public static Boolean Validate(Int32 version, String data)
	{
		BaseSaveObject so;
		// Parsing with the class for that version makes the re-serialized JSON carry the same
		// fields as when it was hashed. The default case covers the current version and any other
		// number.
		switch (version)
		{
			case 1:
				so = JsonUtility.FromJson<SaveObjectV1>(data);
				break;
			case 2:
				so = JsonUtility.FromJson<SaveObjectV2>(data);
				break;
			default:
				so = JsonUtility.FromJson<SaveObject>(data);
				break;
		}

		var hash = so.hash;
		var salt = so.salt;
		if (hash == null || salt == null) return false;
		so.salt = null;
		so.hash = null;

		return String.Compare(hash, GetHash(JsonUtility.ToJson(so, true), salt)) == 0;
	}

	static String GetHash(String data, String salt)
	{
		// Data bytes come first, then the salt bytes appended at the offset where the data ends.
		// The 32-byte digest is returned as 64 lowercase hex characters.
		var bytes = new byte[Encoding.UTF8.GetByteCount(data) + Encoding.UTF8.GetByteCount(salt)];
		int bytesLen = 0;

		bytesLen = Encoding.UTF8.GetBytes(data, 0, data.Length, bytes, 0);
		bytesLen = Encoding.UTF8.GetBytes(salt, 0, salt.Length, bytes, bytesLen);

		var sha256 = new SHA256Managed();
		byte[] hashBytes = sha256.ComputeHash(bytes);

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		    sb.Append(hashBytes[i].ToString("x2"));
		return sb.ToString();
	}

	static String GetSalt()
	{
		RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
		// 32 random bytes become a 64-character hex salt.
		var bytes = new byte[32];
		provider.GetBytes(bytes);
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < bytes.Length; i++)
		    sb.Append(bytes[i].ToString("x2"));
		return sb.ToString();
	}

	public static String GetTimestamp(DateTime dateTime)
	{
		// The invariant "O" format round-trips exactly through GetDateTime.
		return dateTime.ToString("O", CultureInfo.InvariantCulture);
	}

	public static DateTime GetDateTime(String timestamp)
	{
		return DateTime.ParseExact(timestamp, "O", CultureInfo.InvariantCulture);
	}

	public static String GetPersistentDataPath()
	{
		return Application.persistentDataPath;
	}

	// inner classes
	
	public class LoadError
	{
		public enum ErrorType { NoFileFoundError, ValidationError };
		public ErrorType type { get; private set; }
		public String message { get; private set; }
		public LoadError(ErrorType type, String message)
		{
			this.type = type;
			this.message = message;
		}
	}
}
