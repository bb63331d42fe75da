/*
 * Random letter-and-digit strings from a cryptographic generator; 32 characters give about 190
 * bits.
 */
using System.Security.Cryptography;

namespace WELBELIX.Core.Helpers;

public static class SecretGenerator
{
    private const string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    public static string Generate(int length) => RandomNumberGenerator.GetString(Characters, length);
}
