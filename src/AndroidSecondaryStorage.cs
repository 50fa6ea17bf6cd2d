using System.IO;
using EduUtils.Common;
using UnityEngine;
using System.Text.RegularExpressions;

public static class AndroidSecondaryStorage
{


    // Returns the folder where keys are stored
    private static string GetStoragePath()
    {

        return Application.persistentDataPath;
    }

    // Sets a key/value pair (string only)
    public static void SetKey(string name, string value)
    {
        // Trim whitespace and replace spaces with underscores
        string cleanName = name.Trim().Replace(' ', '_');
        // This check runs after spaces become underscores, so "my key" is valid and maps to the
        // same file as "my_key". Empty, or any other character, throws before disk is touched.
        if (!IsAlphanumeric(cleanName))
        {
            throw new System.FormatException("The key name '" + cleanName + "' contains non-alphanumeric characters. It must only contain A-Z, a-z, 0-9.");
        }
        // Create path for file
        string path = Path.Combine(GetStoragePath(), cleanName);
        // Encode string value
        string valueBase64 = StringUtils.Base64Encode(value);
        // Write base64-encoded string to file.
        try
        {
            string dir = Path.GetDirectoryName(path);
            // The clean name holds no path separators, so dir is always the storage folder itself.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Any existing value under this name is overwritten. An IOException is logged, not
            // rethrown, so callers get no failure signal.
            File.WriteAllText(path, valueBase64);
        }
        catch (IOException e)
        {
            Debug.LogError("Failed to write file " + path + ": " + e.Message);
        }
    }

    // Attempts to get a string value for a given key (returns defaultValue if failed)
    public static string GetKey(string name, string defaultValue)
    {
        // Ditto
        string cleanName = name.Trim().Replace(' ', '_');
        if (!IsAlphanumeric(cleanName))
        {
            throw new System.FormatException("The key name '" + cleanName + "' contains non-alphanumeric characters. It must only contain A-Z, a-z, 0-9.");
        }
        // Concatenate path
        string path = Path.Combine(GetStoragePath(), cleanName);
        // If file exists return base64-decoded string value
        if (File.Exists(path))
        {
            try
            {
                // On a read or decode failure, execution falls through to defaultValue instead of
                // throwing.
                return StringUtils.Base64Decode(File.ReadAllText(path));
            }
            catch (IOException e)
            {
                Debug.LogError("Failed to read file " + path + ": " + e.Message);
            }
            catch (System.FormatException e)
            {
                Debug.LogError("Failed to decode Base64 content from " + path + ": " + e.Message);
            }
        }
        //  Otherwise, return the default value
        return defaultValue;
    }

    // Regex for finding non-alphanumeric characters.
    public static bool IsAlphanumeric(string input)
    {
        // The underscore must stay allowed, or every name containing a space would be rejected
        // after the replacement. The hyphen is accepted too.
        string pattern = "^[a-zA-Z0-9_-]+$";
        return Regex.IsMatch(input, pattern);
    }

    public static bool Exists(string name)
    {
        string cleanName = name.Trim().Replace(' ', '_');
        // Names are cleaned the same way as in SetKey and GetKey, so all three agree on the file.
        if (!IsAlphanumeric(cleanName))
        {
            throw new System.FormatException("The key name '" + name + "' contains non-alphanumeric characters. It must only contain A-Z, a-z, 0-9.");
        }
        string path = Path.Combine(GetStoragePath(), cleanName);
        return File.Exists(path);
    }

}
