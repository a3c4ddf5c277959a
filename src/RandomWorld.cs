using System;
using System.Security.Cryptography;
using UnityEngine;


public class RandomWorld
{
    private static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

    /// <summary>
    /// Builds codeCount characters, each a digit or an uppercase letter; zero or less gives an
    /// empty string.
    /// </summary>
    public static string GenerateCheckCode(int codeCount)
    {
        string result = string.Empty;
        byte[] bytes = new byte[4];
        for (int i = 0; i < codeCount; i++)
        {
            char ch;
            rng.GetBytes(bytes);
            // An even num gives a digit, an odd one a letter, both from num / 2; for example 517
            // gives 258 % 26 = 24, so 'Y'.
            int num = (int)(BitConverter.ToUInt32(bytes, 0) % 1000);
            if (num % 2 == 0)
            {
                ch = (char)(0x30 + num / 2 % 10);
            }
            else
            {
                ch = (char)(0x41 + num / 2 % 0x1a);
            }
            result += ch.ToString();
        }
        return result;
    }
}
