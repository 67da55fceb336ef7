// The start program's part of Unity's scene files: small helpers that make objects and fill a script's
// public fields with blank placeholders (sprites, clips, plain objects) named after the field.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sharks
{
	/// <summary>
	/// Static helpers that build the scene's objects in code; every method returns what it made, so
	/// calls can be nested or chained.
	/// </summary>
	static class Build
	{
		/// <summary>
		/// A null parent leaves the new object at the scene root.
		/// </summary>
		public static GameObject Obj(string name, Transform parent = null)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.parent = parent;
			return g;
		}

		/// <summary>
		/// Components are added in the order given; an empty list gives a bare object.
		/// </summary>
		public static GameObject Obj(string name, Transform parent, params Type[] components)
		{
			var g = Obj(name, parent);
			foreach (var t in components) g.AddComponent(t);
			return g;
		}

		/// <summary>
		/// Creates a new object with one component of type T and returns that component rather than
		/// the object.
		/// </summary>
		public static T Make<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

		/// <summary>
		/// The components are added to whatever Host.Prefab returns for this name.
		/// </summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			var g = Host.Prefab(name);
			foreach (var t in components) g.AddComponent(t);
			return g;
		}

		public static GameObject Button(string name, Transform parent) => Obj(name, parent, typeof(UIButton));

		/// <summary>
		/// Without a label argument, the UILabel is added on the input's own object, so the input
		/// always has one to write into.
		/// </summary>
		public static UIInput Input(string name, Transform parent, UILabel label = null)
		{
			var input = Make<UIInput>(name, parent);
			input.label = label ?? input.gameObject.AddComponent<UILabel>();
			return input;
		}

		/// <summary>
		/// Each element is named after its index; for example, Sprites("a", 2) gives "a[0]" and
		/// "a[1]". An n of 0 gives an empty array.
		/// </summary>
		public static Sprite[] Sprites(string name, int n) { var a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = new Sprite(name + "[" + i + "]"); return a; }
		public static AudioClip[] Clips(string name, int n) { var a = new AudioClip[n]; for (int i = 0; i < n; i++) a[i] = new AudioClip(name + "[" + i + "]"); return a; }

		public static GameObject[] Objs(string name, int n, Transform parent, params Type[] components)
		{
			var a = new GameObject[n];
			for (int i = 0; i < n; i++) a[i] = Obj(name + "[" + i + "]", parent, components);
			return a;
		}

		public static T[] Makes<T>(string name, int n, Transform parent) where T : Component
		{
			var a = new T[n];
			for (int i = 0; i < n; i++) a[i] = Make<T>(name + "[" + i + "]", parent);
			return a;
		}

		/// <summary>A cloud drifting on a body with no gravity.</summary>
		public static Transform Cloud(string name, Transform parent, float x, float y)
		{
			var cloud = Obj(name, parent, typeof(SpriteRenderer));
			cloud.transform.position = new Vector3(x, y, 4f);
			// Gravity scale 0 and drag 1 let the cloud move without falling.
			Body(cloud, 0f, 1f);
			return cloud.transform;
		}

		public static Rigidbody2D Body(GameObject g, float gravityScale, float drag, float mass = 1f)
		{
			// An existing Rigidbody2D is reused, so a second call overwrites its settings instead
			// of adding another body.
			var rb = g.GetComponent<Rigidbody2D>() ?? g.AddComponent<Rigidbody2D>();
			rb.gravityScale = gravityScale; rb.drag = drag; rb.mass = mass;
			return rb;
		}

		public static CircleCollider2D Circle(GameObject g, float radius, bool trigger, string tag = null, bool raycastable = false)
		{
			var c = g.AddComponent<CircleCollider2D>();
			c.radius = radius; c.isTrigger = trigger;
			if (tag != null) g.tag = tag;
			// Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts skip the object unless
			// raycastable is true.
			if (!raycastable) g.layer = 2;
			return c;
		}

		/// <summary>Fills every public field still empty: sprites, clips and arrays of them as blank placeholders,
		/// objects and components as new objects under parent (arrays need their length in lengths).</summary>
		public static void Fill(object script, Transform parent, Dictionary<string, int> lengths = null)
		{
			// GetFields() with no flags returns public fields, both static and instance; static
			// ones are skipped below.
			foreach (var f in script.GetType().GetFields())
			{
				// Fields already set by earlier build code are left alone, so Fill must run after
				// the explicit assignments.
				if (f.IsStatic || f.GetValue(script) != null) continue;
				var t = f.FieldType;
				// Any array not named in lengths gets 3 elements; for example, lengths
				// {"munches"=4} gives munches 4 and every other array 3.
				int n = lengths != null && lengths.TryGetValue(f.Name, out var len) ? len : 3;
				// The exact-type checks come before Engine(t), and a field type matching no case
				// gets null and stays unset.
				object value =
					t == typeof(Sprite) ? new Sprite(f.Name) :
					t == typeof(AudioClip) ? new AudioClip(f.Name) :
					t == typeof(Sprite[]) ? Sprites(f.Name, n) :
					t == typeof(AudioClip[]) ? Clips(f.Name, n) :
					t == typeof(GameObject) ? Obj(f.Name, parent) :
					t == typeof(Transform) ? Obj(f.Name, parent).transform :
					t == typeof(GameObject[]) ? Objs(f.Name, n, parent) :
					Engine(t) ? Obj(f.Name, parent).AddComponent(t) :
					t.IsArray && Engine(t.GetElementType()) ? MakeArray(t.GetElementType(), f.Name, n, parent) :
					null;
				if (value != null) f.SetValue(script, value);
			}
		}

		// parts of the engine and its replacements; the game's own scripts are found by the scripts themselves
		static bool Engine(Type t) => typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Host).Assembly;

		/// <summary>
		/// Array.CreateInstance is needed because the element type is known only at run time; each
		/// element gets its own object under parent.
		/// </summary>
		static Array MakeArray(Type element, string name, int n, Transform parent)
		{
			var a = Array.CreateInstance(element, n);
			for (int i = 0; i < n; i++) a.SetValue(Obj(name + "[" + i + "]", parent).AddComponent(element), i);
			return a;
		}

		/// <summary>
		/// Each name/action pair is stored under its name in the tweens of one new Tweener.
		/// </summary>
		public static Tweener Tweens(GameObject g, params (string name, Action<GameObject> tween)[] tweens)
		{
			var t = g.AddComponent<Tweener>();
			foreach (var (name, tween) in tweens) t.tweens[name] = tween;
			return t;
		}
	}
}
