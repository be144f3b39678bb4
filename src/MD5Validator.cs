using System;
using System.Security.Cryptography;
using System.Text;

namespace CalbeFen
{
  public static class MD5Validator
  {
    /// <summary>
    /// Returns 32 lowercase hex characters, two per byte of the 16-byte digest.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
      byte[] data;
      using (MD5 md5Hash = MD5.Create())
      {
        // Convert the input string to a byte array and compute the hash.
        data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
      }

      // Create a new Stringbuilder to collect the bytes
      // and create a string.
      StringBuilder sBuilder = new StringBuilder();

      // Loop through each byte of the hashed data 
      // and format each one as a hexadecimal string.
      for (int i = 0; i < data.Length; i++)
      {
        // "x2" pads every byte to two digits, e.g. 10 becomes "0a", so the length stays fixed.
        sBuilder.Append(data[i].ToString("x2"));
      }

      // Return the hexadecimal string.
      return sBuilder.ToString();
    }
    public static bool VerifyMd5Hash(string input, string hash)
    {
      // Hash the input.
      string hashOfInput = GetMd5Hash(input);

      // Create a StringComparer an compare the hashes.
      StringComparer comparer = StringComparer.OrdinalIgnoreCase;

      // Case is ignored, so an uppercase hex hash still matches.
      if (comparer.Compare(hashOfInput, hash) == 0)
      {
        return true;
      }
      else
      {
        return false;
      }
    }
  }
}
