// The engine player's part: builds the objects the game's scripts look up, as the engine's scene and prefabs would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Scene
{
	// Layers, as the game's project settings would set them.
	const int Kiwi = 8, Ammo = 9, Pickup = 10, Cliff = 11, Zone = 12;

	// Screens, index as the scripts pass it to ScreenGet. A child "a/b" is b under a; "#" marks a text, btn_* a button.
	public static readonly string[][] Screens =
	{
		new[] { "blank" },
		new[] { "scr_output", "txt#", "btn_yes" },
		new[] { "scr_home", "txt#", "btn_play", "btn_settings", "btn_youtube" },
		new[] { "scr_game", "btn_store/txt#", "btn_settings/txt#", "btn_shield", "btn_fly", "btn_fire" },
		new[] { "scr_shop", "btn_store/txt#", "btn_i50/txt_item#", "btn_i50/on", "btn_i100/txt_item#", "btn_i100/on",
			"btn_i200/txt_item#", "btn_i200/on", "btn_iMagnet/txt_item#", "btn_iMagnet/on", "btn_no" },
		new[] { "scr_share", "btn_share1/on", "btn_share2/on", "btn_no" },
		new[] { "scr_settings", "btn_fb1", "btn_fb2/img", "btn_music/off", "btn_sound/off", "btn_play", "btn_about",
			"btn_language", "btn_rate", "btn_db3d", "btn_youtube", "btn_scores" },
		new[] { "scr_about", "txt#", "btn_no", "btn_almeto", "btn_valrevik" },
		new[] { "scr_language", "btn_en", "btn_da", "btn_de", "btn_fr", "btn_es", "btn_kl" },
		new[] { "scr_record", "txt1#", "txt2#", "txt3#", "btn_yes", "btn_shop", "btn_brag" },
		new[] { "scr_quit", "txt#", "btn_yes", "btn_no" },
		new[] { "scr_status", "txt#" },
		new[] { "scr_connect", "txt#", "btn_do/txt#", "btn_no" },
		new[] { "scr_ranking", "head#", "btn_friends/on", "btn_world/on", "btn_invite", "btn_no" },
	};

	/// <summary>
	/// Screens sit at x 1000, far from the 3D world near the origin; Cam2D is placed 10 units
	/// before this point.
	/// </summary>
	static readonly Vector3 ScreenPlace = new Vector3(1000, 0, 0);

	static GameObject Obj(string name, Transform parent, Vector3 local, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = local;
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	static T Add<T>(GameObject go, Action<T> set) where T : Component, new()
	{
		var c = go.AddComponent<T>();
		set(c);
		return c;
	}

	/// <summary>
	/// Returns a type in the game's assembly with exactly this name, or null, so only a screen
	/// named like a script class, such as scr_ranking, gets that script.
	/// </summary>
	static Type Script(string name) => typeof(GameControl).Assembly.GetType(name);

	static GameObject Screen(string[] spec)
	{
		var root = Obj(spec[0], null, ScreenPlace, typeof(Animation));
		if (Script(spec[0]) is Type script) root.AddComponent(script);
		int slot = 0;
		foreach (var path in spec[1..])
		{
			var at = root.transform;
			foreach (var part in path.Split('/'))
			{
				var name = part.TrimEnd('#');
				// A path step reuses a child made by an earlier path, so btn_i50 from
				// "btn_i50/txt_item#" takes "btn_i50/on" as a second child and keeps a single grid
				// slot.
				var child = at.FindChild(name);
				if (child == null)
				{
					var go = Obj(name, at, Vector3.zero);
					if (part.EndsWith("#")) go.AddComponent<TextMesh>();
					if (name.StartsWith("btn_"))
					{
						// A grid of buttons that keeps the middle of the screen free for swipes and drags.
						int row = slot / 3;
						// Three columns at x -2, 0 and 2; rows 0 to 2 sit at y 4, 2.5 and 1, and
						// rows from 3 on sit at -1.5 and below, leaving y between 1 and -1.5
						// empty. Slot 4 lands at (0, 2.5) and slot 9 at (-2, -1.5).
						go.transform.localPosition = new Vector3(-2 + slot++ % 3 * 2, row < 3 ? 4 - row * 1.5f : -1.5f - (row - 3) * 1.5f, 0);
						Add<BoxCollider>(go, b => b.size = new Vector3(1.6f, 1.2f, 0.2f));
						go.AddComponent<Animation>();
						if (name == "btn_music" || name == "btn_sound") go.AddComponent<ToggleBTN>();
					}
					// Markers start with a disabled renderer; Program prints one as shown only
					// after it is enabled.
					if (name == "on" || name == "off" || name == "img") Add<MeshRenderer>(go, r => r.enabled = false);
					child = go.transform;
				}
				at = child;
			}
		}
		return root;
	}

	static Transform[] Pool(string name, int length, Func<string, GameObject> make)
	{
		// make is called once, with the pool's name, and its object fills the first slot.
		var pool = new Transform[length];
		pool[0] = make(name).transform;
		return pool;
	}

	static GameObject Pickable(string name, int layer, Vector3 half, params Type[] components)
	{
		var go = Obj(name, null, new Vector3(0, 33, -50), components);
		go.layer = layer;
		// An object whose first component is FruitScript gets a sphere trigger of radius half.x;
		// any other gets a box trigger twice half, so Obstacle's 1.5 gives a 3-unit cube.
		// components must not be empty.
		if (typeof(FruitScript) == components[0]) Add<SphereCollider>(go, s => { s.radius = half.x; s.isTrigger = true; });
		else Add<BoxCollider>(go, b => { b.size = half * 2; b.isTrigger = true; });
		return go;
	}

	public static void BuildGame()
	{
		// Layer pairs that Physics.CheckTriggers skips: ammo meets neither the kiwi, pickups nor
		// cliffs, and the kiwi meets neither cliffs nor the recycle zone.
		Physics.IgnoreLayerCollision(Ammo, Kiwi);
		Physics.IgnoreLayerCollision(Ammo, Pickup);
		Physics.IgnoreLayerCollision(Ammo, Cliff);
		Physics.IgnoreLayerCollision(Kiwi, Zone);
		Physics.IgnoreLayerCollision(Kiwi, Cliff);

		// The kiwi under its pivot; its Start runs before GameControl's, which resets it.
		var pivot = Obj("pivot", null, Vector3.zero);
		// Program finds the kiwi by the Player tag and reads the lane from this pivot's z
		// rotation.
		var kiwi = Obj("kiwi", pivot.transform, new Vector3(0, 34, -6), typeof(KiwiScript), typeof(Rigidbody), typeof(Animation));
		kiwi.tag = "Player";
		kiwi.layer = Kiwi;
		Add<SphereCollider>(kiwi, s => s.radius = 1);
		Obj("trail", kiwi.transform, Vector3.zero, typeof(ParticleSystem));
		Obj("shadow", kiwi.transform, Vector3.zero);
		Obj("shield", kiwi.transform, Vector3.zero, typeof(Light));

		Obj("Cam3D", null, new Vector3(0, 15, -23), typeof(AudioListener)).tag = "Cam3D";
		Obj("Directional light", GameObject.FindGameObjectWithTag("Cam3D").transform, Vector3.zero, typeof(Light));
		var sky = Obj("CamSKY", null, new Vector3(0, 0, 500));
		sky.tag = "CamSKY";
		Obj("sky", sky.transform, Vector3.zero, typeof(MeshRenderer));
		var cam2D = Obj("Cam2D", null, ScreenPlace + new Vector3(0, 0, -10), typeof(Camera), typeof(GUITexture));
		cam2D.tag = "Cam2D";

		// An obstacle pool has 8 slots on layer 0, a cloud is a pickup with a 3×2×3 box, and a
		// star is a sphere of radius 2.
		Transform[] Obstacle(string name) => Pool(name, 8, n => Pickable(n, 0, new Vector3(1.5f, 1.5f, 1.5f), typeof(Animation)));
		Transform[] Cloud(string name, int length) => Pool(name, length, n => Pickable(n, Pickup, new Vector3(1.5f, 1, 1.5f), typeof(Animation)));
		GameObject Star(string name) => Pickable(name, Pickup, new Vector3(2, 2, 2), typeof(FruitScript));

		var effects = new Transform[7];
		for (int i = 0; i < effects.Length; i++) effects[i] = Obj("effect" + i, null, new Vector3(0, 0, -70), typeof(EffectScript), typeof(ParticleSystem)).transform;
		var sounds = new AudioClip[9];
		for (int i = 0; i < sounds.Length; i++) sounds[i] = new AudioClip { name = "sound" + i };

		var ammo = Pool("ammo", 4, n =>
		{
			var go = Obj(n, null, new Vector3(0, 0, -60), typeof(AmmoScript), typeof(ParticleSystem));
			go.layer = Ammo;
			Add<CapsuleCollider>(go, c => { c.radius = 1; c.isTrigger = true; });
			Obj("light", go.transform, Vector3.zero, typeof(Light));
			return go;
		});

		var fruit = Pool("fruit", 40, n => Star(n));
		// Each property name must match a public field of GameControl: the reflection loop at the
		// end of this method copies them, and a name with no such field makes GetField return null
		// and the copy throw.
		var pools = new
		{
			fruitblue = Star("fruitblue").transform, fruitgreen = Star("fruitgreen").transform, fruitpurple = Star("fruitpurple").transform,
			cloud1 = Cloud("cloud1", 24), cloud2 = Cloud("cloud2", 8), cloud3 = Cloud("cloud3", 8),
			rock1 = Obstacle("rock1"), rock2 = Obstacle("rock2"),
			board1 = Obstacle("board1"), board2 = Obstacle("board2"), board3 = Obstacle("board3"),
			tree1 = Obstacle("tree1"), tree2 = Obstacle("tree2"), tree3 = Obstacle("tree3"),
		};

		// The prefabs: screens, the friends' avatar and a scoreboard row.
		Host.MakingPrefabs = true;
		// Built in table order, so an index into Screens is the index the scripts pass to
		// ScreenGet; MakingPrefabs keeps these objects from going live.
		var screens = Array.ConvertAll(Screens, s => Screen(s).transform);
		var rank = Obj("rank", null, Vector3.zero, typeof(RankScript));
		Obj("txt_rank", rank.transform, Vector3.zero, typeof(TextMesh));
		Obj("txt", rank.transform, Vector3.zero, typeof(TextMesh));
		Obj("img", rank.transform, Vector3.zero, typeof(MeshRenderer));
		// Entry 13 is scr_ranking, whose same-named script Screen added; it receives the row
		// prefab.
		screens[13].GetComponent<scr_ranking>().rank = rank.transform;
		var avatar = Obj("avatar", null, new Vector3(0, 30, -50), typeof(avatar));
		avatar.layer = Cliff;
		Add<BoxCollider>(avatar, b => b.size = new Vector3(2, 2, 2));
		Obj("box", avatar.transform, Vector3.zero, typeof(MeshRenderer));
		Host.MakingPrefabs = false;

		// The GameController: its trigger is the recycle zone; four cliffs 73/4 apart, containers ahead of each cliff's collider.
		var gc = Obj("GameController", null, Vector3.zero, typeof(GameControl), typeof(ConnectScript), typeof(TextMesh), typeof(AudioSource));
		gc.tag = "GameController";
		gc.layer = Zone;
		// The recycle zone: a thin trigger, 200 by 200 and 4 deep, centred at z -24, four units
		// before the first cliff at -20.
		Add<BoxCollider>(gc, b => { b.center = new Vector3(0, 30, -24); b.size = new Vector3(200, 200, 4); b.isTrigger = true; });
		float[] lanes = { -4.6f, 0, 4.6f }, beside = { -12, 12, -18, 18, -12, 12, -18, 18, -24 };
		for (int c = 0; c < 4; c++)
		{
			// Cliffs sit at z -20 + c × 18.25: -20, -1.75, 16.5 and 34.75.
			var cliff = Obj("cliff" + (c + 1), gc.transform, new Vector3(0, 0, -20 + c * 73 / 4f));
			cliff.layer = Cliff;
			// Each cliff's own collider is a unit cube centred 30 up and 4 ahead of the cliff.
			Add<BoxCollider>(cliff, b => b.center = new Vector3(0, 30, 4));
			for (int i = 0; i < 15; i++)
				Obj("container" + i, cliff.transform, i < 6 ? new Vector3(lanes[i % 3], 33, i < 3 ? 0 : -9) : new Vector3(beside[i - 6], 30, -(i % 3) * 4));
		}

		var game = gc.GetComponent<GameControl>();
		game.effects = effects;
		game.sounds = sounds;
		game.Screens = screens;
		game.ammo = ammo;
		game.fruit = fruit;
		foreach (var p in pools.GetType().GetProperties()) typeof(GameControl).GetField(p.Name).SetValue(game, p.GetValue(pools));
		gc.GetComponent<ConnectScript>().avatar = avatar.transform;
	}

	public static void BuildFacebookTest()
	{
		// The test scene has no GameController and no Player, so Program prints only its screen
		// tree.
		var cam2D = Obj("Cam2D", null, ScreenPlace + new Vector3(0, 0, -10), typeof(Camera));
		cam2D.tag = "Cam2D";
		Screen(new[] { "facebook-test", "btn_login", "btn_logout", "btn_valid", "btn_uid", "btn_friends", "btn_dialog", "txt1#", "txt2#" })
			.AddComponent<TestController>();
	}
}
