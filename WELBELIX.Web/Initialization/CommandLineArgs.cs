/*
 * Copies selected command-line options into in-memory configuration, using each flag itself (with
 * its leading dashes) as the key and the argument after it as the value.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;

namespace WELBELIX.Web.Initialization
{
    public static class CommandLineArgs
    {
        public const string AppDomain = "--app_domain";
        public const string AppToken = "--app_token";
        public const string UserName = "--user_name";
        public const string UserEmail = "--user_email";
        public const string UserPassword = "--user_password";


        public static void AddInMemoryCollection(string[] args, IConfigurationBuilder config)
        {
            // Only four flags are added; a flag that is missing or comes last still gets a key,
            // with a null value.
            config.AddInMemoryCollection(new Dictionary<string, string?>
            {
                { AppToken, GetArgValue(args, AppToken) },
                { UserName, GetArgValue(args, UserName) },
                { UserEmail, GetArgValue(args, UserEmail) },
                { UserPassword, GetArgValue(args, UserPassword) },
            });
        }


        private static string? GetArgValue(string[] args, string key)
        {
            // Array.IndexOf finds only the first exact, case-sensitive match, so for
            // ["--user_name", "x"] the result is "x", and a repeated flag uses its first value.
            var index = Array.IndexOf(args, key);
            if (index >= 0 && index < args.Length - 1)
            {
                return args[index + 1];
            }

            return null;
        }
    }
}
