// Stand-in for the game engine's Input: answers what the host fed for this frame through EngineLoop
// (SetPointer: mouse and a single touch; PressKey: a key/button held for one frame; Acceleration).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		F1 = 282, F2, F3,
		Menu = 319
	}

	public static class Input
	{
		internal static Vector3 s_acceleration = new Vector3(0f, 0f, -1f);
		static Vector2 s_pointer, s_prevPointer;
		static bool s_held, s_prevHeld, s_down, s_up;
		static readonly HashSet<string> s_pressedNext = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> s_keysDown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> s_keysUp = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static Touch[] s_touches = new Touch[0];

		internal static void SetPointer(Vector2 screen, bool down) { s_pointer = screen; s_held = down; }
		internal static void PressKey(string name) => s_pressedNext.Add(name);

		internal static void BeginFrame()
		{
			s_down = s_held && !s_prevHeld;
			s_up = !s_held && s_prevHeld;
			// Reports the pointer as touch 0 while held and on its release frame; the engine gives
			// no touches for a mouse.
			if (s_held || s_up)
			{
				TouchPhase phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : s_pointer != s_prevPointer ? TouchPhase.Moved : TouchPhase.Stationary;
				s_touches = new[] { new Touch { fingerId = 0, position = s_pointer, deltaPosition = s_down ? Vector2.zero : s_pointer - s_prevPointer, deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
			}
			else s_touches = new Touch[0];
			s_keysDown.Clear();
			foreach (string k in s_pressedNext) s_keysDown.Add(k);
			s_pressedNext.Clear();
		}

		internal static void EndFrame()
		{
			s_prevHeld = s_held;
			s_prevPointer = s_pointer;
			s_keysUp.Clear();
			foreach (string k in s_keysDown) s_keysUp.Add(k);
			s_keysDown.Clear();
		}

		internal static void ResetInput()
		{
			s_pointer = s_prevPointer = Vector2.zero;
			s_held = s_prevHeld = s_down = s_up = false;
			s_pressedNext.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
			s_touches = new Touch[0];
			s_acceleration = new Vector3(0f, 0f, -1f);
		}

		public static Vector3 mousePosition => new Vector3(s_pointer.x, s_pointer.y, 0f);
		public static bool GetMouseButton(int button) => button == 0 && s_held;
		public static int touchCount => s_touches.Length;
		public static Touch[] touches => (Touch[])s_touches.Clone();
		public static Touch GetTouch(int index) => s_touches[index];
		public static Vector3 acceleration => s_acceleration;

		static string Name(KeyCode key) => key.ToString();   // key names compare case-insensitively ("escape", "Escape")
		/// <summary>
		/// True only on the frame the key was fed, same as GetKeyDown, where the engine stays true
		/// while the key is held; an unknown name gives false, where the engine throws.
		/// </summary>
		public static bool GetKey(string name) => s_keysDown.Contains(name);
		public static bool GetKey(KeyCode key) => GetKey(Name(key));
		public static bool GetKeyDown(string name) => s_keysDown.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
		public static bool GetKeyUp(string name) => s_keysUp.Contains(name);
		public static bool GetKeyUp(KeyCode key) => GetKeyUp(Name(key));
		public static bool GetButton(string name) => s_keysDown.Contains(name);
		public static bool GetButtonDown(string name) => s_keysDown.Contains(name);
	}
}
