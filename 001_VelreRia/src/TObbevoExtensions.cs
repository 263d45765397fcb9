/*
 * Holds string and char-array helpers for passing null-terminated text to the native library. It
 * also holds the log enums and the error code the wrappers return after they catch an exception.
 */
using System;

namespace VelreRia
{
    public static class TObbevoExtensions
    {
        public static UInt32 _ERROR_EXCEPTION = 999999999;

        public static char[] ToCharArrayAndAddNullChar(this string s)
        {
            try
            {
                // A null s concatenates as empty, which gives a one-element array holding just
                // '\0'.
                return (s + "\0").ToCharArray();
            }
            catch (Exception e)
            {
                VelreRia.Log(LogType.Error, LogginLevel.Low, $"Conversion error. Convertion to Char array from string [{e.ToString()}]. Exception=[{e.ToString()}]");
                return null;
            }
        }

        public static string GetStrFromCharArray(this char[] ca)
        {
            String s = new String(ca);
            // Only leading and trailing nulls are removed: {'\0','A','\0','B','\0'} becomes
            // "A\0B".
            s = s.TrimStart('\0');
            s = s.TrimEnd('\0');
            return s;
        }
        public enum LogType
        {
            Debug,
            Info,
            Warn,
            Error,
            Fatal
        }

        public enum LogginLevel
        {
            Low,
            Medium,
            High
        }

    }
}
