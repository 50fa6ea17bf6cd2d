// Stand-in for Unity's Time, Debug, Application, Screen, Resources and attributes,
// written for this project; not Unity's code.
using System;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Game time of this frame (of this physics step inside FixedUpdate).</summary>
        public static float time => (float)(Engine.inFixedUpdate ? Engine.fixedTime : Engine.time);
        public static float deltaTime => Engine.inFixedUpdate ? fixedDeltaTime : Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FixedStep;
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Engine.Write(Text(message));
        /// <summary>
        /// Warnings and errors are only marked by a text prefix and go out through the same
        /// Engine.Write as plain logs, while Unity sends them as separate log types.
        /// </summary>
        public static void LogWarning(object message) => Engine.Write("Warning: " + Text(message));
        public static void LogError(object message) => Engine.Write("Error: " + Text(message));
        public static void LogException(Exception exception) => Engine.LogException(exception);
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This is always true in the stub, while Unity reports false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080, while Unity reports the size of the actual
        /// window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Resources
    {
        /// <summary>Textures only: the size is read from the PNG header of ResourcesPath/path.png.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Texture2D)) return null;
            string file = Path.Combine(Engine.ResourcesPath, path + ".png");
            if (!File.Exists(file)) return null;
            byte[] head = new byte[24];
            using (FileStream fs = File.OpenRead(file))
                if (fs.Read(head, 0, 24) < 24) return null;
            // Signature (8), IHDR length (4), "IHDR" (4), width (4, big endian), height (4).
            if (head[12] != 'I' || head[13] != 'H' || head[14] != 'D' || head[15] != 'R') return null;
            int w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
            int h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
            return new Texture2D(w, h) { name = Path.GetFileName(path) } as T;
        }
    }

    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute { }
}
