/*
 * Wraps two .NET crypto uses over UTF-8 text: an MD5 digest returned as lowercase hex, and
 * Rijndael encryption in ECB mode with PKCS7 padding whose output is Base64. RijndaelDecrypt
 * reverses RijndaelEncrypt only when given the same key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 加密工具
/// </summary>
public class SecretTool
{
    /// <summary>
    /// MD5加密
    /// </summary>
    public static string Md5Encrypt(string data)
    {
        MD5 hash = MD5.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(data);
        byte[] hashs = hash.ComputeHash(bytes);
        StringBuilder ret = new StringBuilder();
        for (int i = 0; i < hashs.Length; i++)
        {
            // x2 writes each byte as two lowercase hex digits, so the 16-byte digest becomes a
            // 32-character string.
            ret.Append(hashs[i].ToString("x2"));
        }
        return ret.ToString();
    }

    /// <summary>
    /// Rijndael加密
    /// </summary>
    public static string RijndaelEncrypt(string data, string key)
    {
        byte[] keys = Encoding.UTF8.GetBytes(key);
        byte[] byts = Encoding.UTF8.GetBytes(data);
        using RijndaelManaged aes = new RijndaelManaged();
        // The key is the UTF-8 bytes of the string, so its byte length must be a size Rijndael
        // accepts (16, 24 or 32 bytes); otherwise setting Key throws.
        aes.Key = keys;
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        using ICryptoTransform encrypto = aes.CreateEncryptor();
        byte[] des = encrypto.TransformFinalBlock(byts, 0, byts.Length);
        return Convert.ToBase64String(des, 0, des.Length);
    }

    /// <summary>
    /// Rijndael解密
    /// </summary>
    public static string RijndaelDecrypt(string data, string key)
    {
        byte[] keys = Encoding.UTF8.GetBytes(key);
        byte[] byts = Convert.FromBase64String(data);
        using RijndaelManaged aes = new RijndaelManaged();
        aes.Key = keys;
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        using ICryptoTransform decrypto = aes.CreateDecryptor();
        byte[] des = decrypto.TransformFinalBlock(byts, 0, byts.Length);
        return Encoding.UTF8.GetString(des);
    }
}
