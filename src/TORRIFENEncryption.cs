using UnityEngine;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

public class TORRIFENEncryption {

  /// <summary>
  /// Takes base64url text, where '-' and '_' stand for '+' and '/' and trailing padding may be
  /// absent.
  /// </summary>
  public static string XORdecrypt(string text, string key)
  {
    //Base64 translation on custom URL strings.
    string chglen = text;
    chglen = chglen.Replace('-', '+');
    chglen = chglen.Replace('_', '/');
		// Restores padding from the length mod 4, so 22 characters get "==" and 23 get "=". A
		// remainder of 1 can never be valid base64.
		switch (chglen.Length % 4)
		{
			case 0:
				break;
			case 2:
				chglen += "==";
				break;
			case 3:
				chglen += "=";
				break;
			default:
				throw new System.Exception("Illegal base64url string!");
    }

    //Base64 gives us raw bits.
    var bits = System.Convert.FromBase64String(chglen);
    //These will build to be our decoded string.
    var result = new byte[bits.Length];
    
    //XOR encryption / decryption.
    for (int i = 0; i < bits.Length; i++)
    {
      // The key repeats cyclically, and each char's UTF-16 value is truncated to a byte by the XOR
      // cast.
      result[i] = (byte)(bits[i] ^ key[i % key.Length]);
    }

    //Turn our decoded bits (which are decoded ASCII values) back to readable text/JSON.
    string res = Encoding.UTF8.GetString(result);
    return res;
  }

  public static string CreateMD5(string input)
  {
    // Use input string to calculate MD5 hash
    using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
    {
      // ASCII encoding turns non-ASCII characters into '?', so such inputs can hash alike.
      byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes( input );
      byte[] hashBytes = md5.ComputeHash(inputBytes);
    
      // Convert the byte array to hexadecimal string
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < hashBytes.Length; i++)
      {
        // "X2" gives two uppercase hex digits per byte, 32 characters in all.
        sb.Append(hashBytes[i].ToString("X2"));
      }
      return sb.ToString();
    }
  }
}
