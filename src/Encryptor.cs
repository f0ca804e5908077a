/*
 * Encrypts and decrypts text with Rijndael using a 256-bit key and 256-bit block. Key and IV are
 * derived once in the static constructor from fixed constants through Rfc2898DeriveBytes with 1000
 * iterations. Output is Base64 so it can be written and read as plain text.
 */
using System.Security.Cryptography;
using System.Text;
using System;

/// <summary> セーブデータ用の暗号化クラス シリアライズされた情報は第三者に見られたくない </summary>
public static class Encryptor
{
	private const string SALT = "SALT_PLACEHOLDER";
	private const string XO_SALT = "XO_SALT_PLACEHOLDER";

	private const string PASS = "PASS_PLACEHOLDER";
	private static RijndaelManaged _rijndael;

	static Encryptor()
	{
		_rijndael = new RijndaelManaged();
		_rijndael.KeySize = 256;
		_rijndael.BlockSize = 256;

		var saltBytes = Encoding.UTF8.GetBytes(SALT);
		var rfcDg = new Rfc2898DeriveBytes(PASS, saltBytes);
		rfcDg.IterationCount = 1000;

		_rijndael.Key = rfcDg.GetBytes(_rijndael.KeySize / 8);
		// Successive GetBytes calls continue the same derived stream, so the IV is the 32 bytes
		// that follow the key.
		_rijndael.IV = rfcDg.GetBytes(_rijndael.BlockSize / 8);
	}

	/// <summary> 暗号化 文字列=> Base64String </summary>
	public static string EncryptString(string src)
	{
		var srcBytes = Encoding.UTF8.GetBytes(src);
		var encryptor = _rijndael.CreateEncryptor();
		var destBytes = encryptor.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
		encryptor.Dispose();
		return Convert.ToBase64String(destBytes);
	}
	/// <summary> 復号 Base64String => 文字列 </summary>
	public static string DecryptString(string src)
	{
		var srcBytes = Convert.FromBase64String(src);
		var decryptor = _rijndael.CreateDecryptor();
		// Input that isn't Base64 or wasn't encrypted with these constants makes the conversion or
		// this transform throw.
		var destBytes = decryptor.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
		decryptor.Dispose();
		return Encoding.UTF8.GetString(destBytes);
	}
}
