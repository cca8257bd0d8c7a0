/*
 * Returns the MD5 digest of the text's UTF-8 bytes as 32 lowercase hex characters.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/**
 * 보안 에 관련된 기본 class
 * */
public class DFSecurity {
	
	/**
	 * TextHash를 MD5Hash로 변경한다
	 * */ 
	public static string MD5Hash(string text)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] textBytes = encoding.GetBytes (text);
 		MD5CryptoServiceProvider cryptoTransformLib = new MD5CryptoServiceProvider();
		byte[] hash = cryptoTransformLib.ComputeHash(textBytes);
		string str = string.Empty;
		
		for (int i = 0; i < hash.Length; i++)
			str += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
 		
		return str.PadLeft(32, '0');
	}
}
