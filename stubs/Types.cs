// Stand-in for Unity's value types, camera, sprites and helpers (not Unity itself): only what the
// game's scripts and example/ call.
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2 { x = v.x, y = v.y };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>An orthographic camera: screen pixels map linearly to world units around its position.</summary>
    public class Camera : Component
    {
        /// <summary>
        /// Screen size is fixed here at 1920 by 1080 pixels, and so is 100 pixels per world unit;
        /// in Unity the camera's pixel size follows the screen or render target. ScreenToWorldPoint
        /// and WorldToScreenPoint both convert through these three fields.
        /// </summary>
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;
        public float pixelsperunit = 100;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) / pixelsperunit, c.y + (p.y - pixelHeight / 2f) / pixelsperunit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * pixelsperunit + pixelWidth / 2f, (p.y - c.y) * pixelsperunit + pixelHeight / 2f, p.z - c.z);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // A seed here starts a System.Random sequence, so a given seed yields different
            // numbers than Unity's own generator would.
            random = new System.Random(seed);
        }

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max)
        {
            return min >= max ? min : random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return System.Math.Abs(value);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Messages go to standard output in this stub, where Unity sends them to its console
            // and log; Scene.Capture reads the game's printed lines from there.
            System.Console.WriteLine(message);
        }
    }

    /// <summary>Each yield of it ends one frame; no real time passes.</summary>
    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingscene = sceneBuildIndex;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
        public UnityEngine.Color color;
    }
}
