/*
 * Turns the base manager's file steps into no-ops. The overridden Start, load, setup and write
 * steps only yield once, and ClearOldSaveFiles is empty, so nothing touches disk. Start does not
 * set saveLoaded, and xmlDoc is not created here.
 */
using UnityEngine;
using System.Collections;
using Helpers;
using System.Security.Cryptography;
using System.Text;

public class S_SaveManager_WiiU : S_SaveManager {

	protected override IEnumerator Start () {
		yield return null;
	}
	protected override IEnumerator LoadExistingFile(string pathOfFileToLoad) {
		yield return null;
	}
	protected override void ClearOldSaveFiles() {

	}
	protected override IEnumerator SetXmlDoc() {
		yield return null;
	}
	protected override IEnumerator SaveFile() {
		yield return null;
	}


	/// <summary>
	/// Encrypts the root's inner XML the same way as Encrypt but returns the raw cipher bytes, not
	/// Base64.
	/// </summary>
	private byte[] GetSaveFileBytes() {
		byte[] keyArray = Encoding.UTF8.GetBytes("12345678901234567890123456789012");
		byte[] byteArray = Encoding.UTF8.GetBytes(xmlDoc.DocumentElement.InnerXml);
		
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding =  PaddingMode.PKCS7;
		
		ICryptoTransform cTransform = rDel.CreateEncryptor();
		return cTransform.TransformFinalBlock(byteArray, 0, byteArray.Length);
	}

	protected override IEnumerator LoadFileOnStart (string fileToLoadPath) {
		yield return null;
	}
}
