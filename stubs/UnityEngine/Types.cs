// Stand-in of Unity's value types and static helpers: not the engine. Vectors, angles and colours
// hold their numbers; Time is set by EngineLoop.Step; Input reads the keys the host says are held.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
        }

        public static Vector3 operator -(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
        }

        public override string ToString()
        {
            return $"({x:0.##}, {y:0.##}, {z:0.##})";
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }
    }

    /// <summary>Keeps Euler angles in degrees, each brought into 0..360.</summary>
    public struct Quaternion
    {
        private Vector3 euler;

        public Vector3 eulerAngles
        {
            get { return euler; }
        }

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public static Quaternion Euler(Vector3 _euler)
        {
            return new Quaternion { euler = new Vector3(Wrap(_euler.x), Wrap(_euler.y), Wrap(_euler.z)) };
        }

        private static float Wrap(float _angle)
        {
            return ((_angle % 360f) + 360f) % 360f;
        }

        /// <summary>
        /// Compares the stored Euler angles for exact equality, unlike Unity, which also treats
        /// rotations whose dot product is nearly 1 as equal.
        /// </summary>
        public static bool operator ==(Quaternion _a, Quaternion _b)
        {
            return _a.euler.x == _b.euler.x && _a.euler.y == _b.euler.y && _a.euler.z == _b.euler.z;
        }

        public static bool operator !=(Quaternion _a, Quaternion _b)
        {
            return !(_a == _b);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a = 1f)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f); }
        }
    }

    public static class Mathf
    {
        public static float Round(float _value)
        {
            return (float)Math.Round(_value, MidpointRounding.ToEven);
        }

        public static int RoundToInt(float _value)
        {
            return (int)Round(_value);
        }

        /// <summary>
        /// Uses Math.Clamp, which throws when _min is greater than _max, unlike Unity's
        /// Mathf.Clamp, which does not throw.
        /// </summary>
        public static float Clamp(float _value, float _min, float _max)
        {
            return Math.Clamp(_value, _min, _max);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode
    {
        Z,
        X,
        C,
        V,
        Space,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        /// <summary>Stand-in member: the host puts here the keys held during the frame.</summary>
        public static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode _key)
        {
            return heldKeys.Contains(_key);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int _seed)
        {
            random = new System.Random(_seed);
        }

        public static int Range(int _min, int _max)
        {
            return _max <= _min ? _min : random.Next(_min, _max);
        }
    }

    public static class Debug
    {
        public static void Log(object _message)
        {
            Console.WriteLine(_message);
        }

        public static void LogError(object _message)
        {
            Console.Error.WriteLine(_message);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float _seconds)
        {
            seconds = _seconds;
        }
    }

    /// <summary>
    /// Drops both bounds, unlike Unity's RangeAttribute, which keeps them as its min and max
    /// fields.
    /// </summary>
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float _min, float _max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}
