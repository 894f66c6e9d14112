/*
 * Turns a string into Base64 ciphertext and back using Rijndael in CBC mode, and builds lowercase
 * hex MD5 digests. Encryption uses a key from the caller and one IV shared by the whole class.
 * Encrypt and Decrypt need the same key to round-trip.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

//加密工具类
public class JHCodeUtil
{
    //iv
    static string iv = "1567864564688787";

    //加密
    public static string Encrypt(string toEncrypt,string key)
    {
        byte[] keyByte = Encoding.UTF8.GetBytes(key);
        byte[] ivByte = Encoding.UTF8.GetBytes(iv);
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);  
        // The UTF-8 key must come to 16, 24 or 32 bytes, or the Key setter throws. Zero padding
        // fills out the last 16-byte block, so a 5-byte input gives 16 bytes of ciphertext, which
        // is 24 Base64 characters.
        RijndaelManaged rDel = new RijndaelManaged {Key = keyByte, IV = ivByte, Mode = CipherMode.CBC,Padding = PaddingMode.Zeros};
        ICryptoTransform cTransform = rDel.CreateEncryptor();  
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);  
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    //解密
    public static string Decrypt(string toDecrypt,string key)
    {
        byte[] keyByte = Encoding.UTF8.GetBytes(key);
        byte[] ivByte = Encoding.UTF8.GetBytes(iv);
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);
        RijndaelManaged rDel = new RijndaelManaged {Key = keyByte, IV = ivByte, Mode = CipherMode.CBC,Padding = PaddingMode.Zeros};
        ICryptoTransform cTransform = rDel.CreateDecryptor();  
        // Zero padding is not stripped by the transform, so the output is a whole number of
        // blocks. Its trailing zero bytes stay until the TrimEnd below, which also strips any '\0'
        // the plain text itself ended with.
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);  

        // the zero padding is cut off
        return Encoding.UTF8.GetString(resultArray).TrimEnd('\0'); 
    }

    //md5
    public static string MD5 (string password)  
    {  
        byte[] md5Source = Encoding.Default.GetBytes(password);  
        try  
        {  
            MD5CryptoServiceProvider md5Pro = new MD5CryptoServiceProvider();  
            byte[] md5OutBytes = md5Pro.ComputeHash(md5Source);  
            string md5Result = string.Empty;  
            foreach (byte b in md5OutBytes)
            {
                // A byte below 16 gets a leading zero so that every byte adds exactly two hex
                // digits: 10 becomes "0a" and 171 becomes "ab", giving 32 characters in all.
                if(b<16)
                {
                    md5Result+="0"+b.ToString("x");
                }
                else
                {
                    md5Result+=b.ToString("x");
                }
                    
            }  
            return md5Result;
        }  
        catch
        {


            Debug.Log("MD5加密错误");  
            // On any failure the caller gets the string "0" instead of a digest, and a log line is
            // written.
            return "0";  
        }  
    }
}
