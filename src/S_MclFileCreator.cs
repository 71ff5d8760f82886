using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Packs a level into one .mcl file: an 8-byte big-endian length of the XML bytes, then the XML
/// bytes, then the PNG preview to the end of the file.
/// </summary>
public static class S_MclFileCreator {

	
	/// <summary>
	/// Overwrites any file of the same name, then recounts every level_*.mcl in the folder to set
	/// the designed-levels stat, so the stat follows the file count rather than the number of
	/// saves.
	/// </summary>
	public static void SaveLevelData(string xmlText, Texture2D levelImage ,string levelName)
	{
		FileStream fileGridFormat = File.Create(Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + levelName + ".mcl"));

		//Get the xml text to bytes array
		Byte[] xmlAsBytes = GetBytes(xmlText);
	
		//Get the preview image to bytes array
		Byte[] thumbAsBytes = levelImage.EncodeToPNG();

		//Calculate the file header at the beginning of the file		
		Int64 fileHeader = xmlAsBytes.Length;
		
		//Write the header to the beginning of the file
		Byte[] fileHeaderInBytes = BitConverter.GetBytes(fileHeader);
		
		// The header is always stored big-endian, whatever the machine; GetHeaderValue reverses it
		// back the same way.
		if(BitConverter.IsLittleEndian)
			Array.Reverse(fileHeaderInBytes);
		
		foreach ( Byte byteInsert in fileHeaderInBytes)
			fileGridFormat.WriteByte(byteInsert);			
		
		//Write the xml text to the file
		foreach ( Byte byteInsert in xmlAsBytes)
			fileGridFormat.WriteByte(byteInsert);
		
		//Write the image
		foreach ( Byte byteInsert in thumbAsBytes)
			fileGridFormat.WriteByte(byteInsert);
							
		//Close the file
		fileGridFormat.Close();

		DirectoryInfo dir = new DirectoryInfo(S_Settings.Instance.GetLevelEditorPath());
		int count = dir.GetFiles("level_*.mcl").Length;
		S_StatsManager.instance().SetStat(S_StatsManager.StatTypes.LEVELS_DESIGNED, count, true, true);
	}
	
	/// <summary>
	/// The PNG has no length of its own; it is everything after the 8-byte header and the XML
	/// block. For a 200-byte XML block the image starts at byte 208.
	/// </summary>
	public static Texture2D GetImageFromLevelName(string levelName)
	{
		int offset = 0;
		
		//Create the preview texture
		Texture2D	imageFile 	= new Texture2D(Screen.width, Screen.height);
		
		//Get the bytes from the .mcl
		Byte[] allLevelData = File.ReadAllBytes(Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + levelName + ".mcl"));		
		
		//Get the file header length
		Int64 fileHeaderLenght = GetHeaderValue(allLevelData);
				
		offset += 8;								
		offset += (int)fileHeaderLenght;
		
		//Fill the temp image bytes array with actual texture bytes
		Byte[] imageFileInBytes = new Byte[(allLevelData.Length) - offset];
		
		int counter = 0;
		for (int i = offset; i < allLevelData.Length; i++)
		{
			imageFileInBytes[counter] = allLevelData[i];
			counter ++;
		}
		
		imageFile.LoadImage(imageFileInBytes);
		
		return imageFile;								
	}
	
	/// <summary>
	/// Reads only the XML block named by the header and ignores the image that follows.
	/// </summary>
	public static string GetXmlTextFromLevelName(string levelName)
	{
		int offset = 0;
		string xmlText = string.Empty;
		
		//Get the bytes from the .mcl
		Byte[] gridFormat = File.ReadAllBytes(Path.Combine(S_Settings.Instance.GetLevelEditorPath(), "level_" + levelName + ".mcl"));		
		
		//Get the file header length
		Int64 fileHeaderLenght = GetHeaderValue(gridFormat);
				
		offset += 8;
		
		Byte[] xmlFormat = new Byte[fileHeaderLenght];
		//Fill the xml bytes array with actual xmlBytes
		for (int i = 0; i < xmlFormat.Length; i++)
		{
			xmlFormat[i] = gridFormat[i+offset];
		}
		
		//Turn the xml bytes into a string
	    xmlText = GetString(xmlFormat);

		return xmlText;								
	}

	private static Int64 GetHeaderValue(byte[] fileBytes)
	{
		long fileHeaderLenght = 0;
		Byte[] fileHeaderInBytes = new Byte[8];
		
		//Create the file header
		for (int i = 0; i < 8; i++)
		{
			fileHeaderInBytes[i] = fileBytes[i];
		}
		
		if(BitConverter.IsLittleEndian)
				Array.Reverse(fileHeaderInBytes);
		
		fileHeaderLenght = BitConverter.ToInt64(fileHeaderInBytes, 0);
		
		return fileHeaderLenght;
	}	

	/// <summary>
	/// Reverses GetBytes: two bytes per char in memory order, so a trailing odd byte is dropped.
	/// </summary>
	private static string GetString(Byte[] bytes)
	{
		char[] chars = new char[bytes.Length / sizeof(char)];
	    System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
    	return new string(chars);
	}

    /// <summary>
    /// Copies the raw UTF-16 chars, two bytes each, so "ab" becomes 4 bytes; this is not UTF-8
    /// text.
    /// </summary>
    private static Byte[] GetBytes(string str)
	{
	    Byte[] bytes = new Byte[str.Length * sizeof(char)];
	    System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
	    return bytes;
	}
}
