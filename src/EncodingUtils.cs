using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class EncodingUtils : MonoBehaviour
{
	public static string md5(string pass)
	{
        MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
		byte[] bytes = Encoding.UTF8.GetBytes(pass);
		// The 16 hash bytes each become two lowercase hex digits, giving 32 characters.
		bytes = md5CryptoServiceProvider.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		Array.ForEach<byte>(bytes, delegate(byte str)
		{
			stringBuilder.Append(str.ToString("x2").ToLower());
		});
		return stringBuilder.ToString();
	}

	public static string GenerateUID()
	{
		// This gives local time down to ten-thousandths of a second. The space in the format is
		// copied into the result as a leading space, and two calls within the same tick return the
		// same id.
		return string.Format("{0: yyyyMMddHHmmssffff}", DateTime.Now);
	}

	public static string DecodeEncodedNonAsciiCharacters(string pStr)
	{
		// decode 4 digit hex numbers until no characters left
		return System.Text.RegularExpressions.Regex.Replace(pStr, @"\\u(?<Value>[a-fA-F0-9]{4})",
			new System.Text.RegularExpressions.MatchEvaluator((System.Text.RegularExpressions.Match m) =>
			{
				return ((char)int.Parse (m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString ();
			})
		);
	}
}
