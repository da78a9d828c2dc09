using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The 23 level scenes, one builder reading the level number from the scene's name: "!World",
	/// "VesselEntity", "Main Camera" with CameraFollow looking down on the track (x across 0..320, z
	/// ahead, y towards the camera), "Hud" with its screens seen through a camera of its own far to
	/// the side, the ObjectPool with its prefabs, and one short course of the game's own obstacles,
	/// the same on every level but its end. The middle lane (x 160) runs clear over a bump that
	/// jumps the spike behind it; the turret fires up the left wall, the windmill sweeps the right
	/// edge, a spike sits by the right wall and a blocker swings in the left half.
	/// </summary>
	public static class LevelScene
	{
		/// <summary>
		/// The vessel's layer; while it is in the air it does not collide with layers 0 and 10, where
		/// the solid course lies (spikes, turret, blocker and bullets). Pickups and zones lie on 11,
		/// so a jump does not skip them, and the walls on 12, so it stays on the track.
		/// </summary>
		const int VesselLayer = 9;
		const int SolidLayer = 10;
		const int ZoneLayer = 11;
		const int WallLayer = 12;
		const float StartZ = 120f;
		const float EndZ = 3400f;

		[Scene("level1-1"), Scene("level1-2"), Scene("level1-3"), Scene("level1-4"), Scene("level1-5"), Scene("level1-6")]
		[Scene("level1-7"), Scene("level1-8"), Scene("level1-9"), Scene("level1-10"), Scene("level1-11")]
		[Scene("level1b-1"), Scene("level1b-2"), Scene("level1b-3"), Scene("level1b-4"), Scene("level1b-5"), Scene("level1b-6")]
		[Scene("level1b-7"), Scene("level1b-8"), Scene("level1b-9"), Scene("level1b-10"), Scene("level1b-11"), Scene("level1b-12")]
		static void Build()
		{
			string scene = Application.loadedLevelName;
			int level = scene.StartsWith("level1b-") ? 11 + int.Parse(scene.Substring(8)) : int.Parse(scene.Substring(7));

			World world = Make.Object<World>("!World", null);
			world.LevelNum = level;
			world.MapHeight = (int)EndZ + 200;
			world.Music = Clip("level music");
			world.SfxIntro = Clip("intro");
			world.SfxExpertMode = Clip("expert mode");

			Camera camera = Make.Camera("Main Camera");
			camera.transform.position = new Vector3(160f, 500f, Constants.VirtualScreenHeight / 2);
			camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			camera.gameObject.AddComponent<CameraFollow>();

			VesselEntity();
			HudWithScreens();
			Pool();
			Course(level);
		}

		static void VesselEntity()
		{
			GameObject entity = Make.Object("VesselEntity", null, 160f, 0f, StartZ);
			entity.tag = "Player";
			entity.layer = VesselLayer;
			entity.AddComponent<Rigidbody>().useGravity = false;
			entity.AddComponent<SphereCollider>().radius = 16f;
			// The graphics' local z is their height: the model turns it towards the camera.
			GameObject model = Make.Object("Model", entity);
			model.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
			GameObject gfx = Make.Object("Gfx", model);
			Animated<tk2dSpriteAnimator>("VesselAnimator", gfx, AnimationClip("VesselJump", true, 25, 25, 25, 24));
			Animated<tk2dSpriteAnimator>("ShieldAnimator", gfx, AnimationClip("Shield", false)).Play("Shield");
			Make.Object<tk2dSprite>("VesselEnergy", gfx);
			Make.Object<ParticleSystem>("SpeedParticles", gfx);
			Make.Object<ParticleSystem>("MagnetParticles", gfx);
			Vessel vessel = entity.AddComponent<Vessel>();
			vessel.SfxExplode = Clip("explode");
			vessel.SfxExtraLife = Clip("extra life");
			Make.Wire(vessel);
		}

		/// <summary>
		/// The HUD's texts and icons, and its screens under its camera (so their buttons find it).
		/// </summary>
		static void HudWithScreens()
		{
			// The Hud first, so that its Update (a tap pauses) runs before its buttons' (a tap on
			// RESUME GAME resumes) and the tap that resumes does not pause again.
			Hud script = Make.Object<Hud>("Hud", null, -5000f, 0f, 0f);
			GameObject hud = script.gameObject;
			Make.Object<tk2dTextMesh>("GfxTextOrbs", hud, -100f, 225f);
			Make.Sprite("GfxIconLifeOrb", hud, -140f, 225f, "hud_cell");
			Make.Object<tk2dTextMesh>("GfxTextTime", hud, 0f, 225f);
			Make.Object<tk2dTextMesh>("GfxTextLives", hud, 110f, 225f);
			Make.Sprite("GfxIconLives", hud, 140f, 225f, "hud_life");

			// Not "Hud Camera": a tap on the course is seen through the main camera.
			Camera hudCamera = Make.Camera("HudCamera", hud, false);
			hudCamera.depth = 1f;
			GameObject screens = Make.Object("Screens", hudCamera.gameObject, 0f, 0f, 100f);
			PauseScreen pause = ButtonScreen<PauseScreen>("PauseScreen", screens);
			Make.Button<SimpleButton>("GotoEndCheatBtn", pause.gameObject, 0f, -160f);
			Make.Wire(pause);
			SpheroConnectScreen spheroConnect = MainMenuScene.SpheroConnect(screens);
			MainMenuScene.Options<IngameOptionScreen>(screens, spheroConnect);
			MainMenuScene.Calibrate(screens);
			MainMenuScene.Alert<ConfirmScreen>(screens);
			Make.Wire(ButtonScreen<GameOverScreen>("GameOverScreen", screens));

			RemoveAdsScreen removeAds = Make.Object<RemoveAdsScreen>("RemoveAdsScreen", screens);
			Make.Label("LblTitle", removeAds.gameObject, 0f, 150f, "REMOVE ADS?");
			Make.Object<tk2dTextMesh>("Description", removeAds.gameObject, 0f, 60f);
			Make.Button<SimpleButton>("Btn0", removeAds.gameObject, 0f, -40f, "REMOVE ADS");
			Make.Button<SimpleButton>("Btn1", removeAds.gameObject, 0f, -100f, "PLAY");
			Make.Wire(removeAds);

			Make.Wire(script);
		}

		/// <summary>
		/// A screen of the SimpleScreen kind: a title and four buttons, btn0 at the top.
		/// </summary>
		static T ButtonScreen<T>(string pName, GameObject pParent) where T : SimpleScreen
		{
			T screen = Make.Object<T>(pName, pParent);
			Make.Text("LblTitle", screen.gameObject, 0f, 150f);
			for (int i = 0; i < 4; i++)
			{
				Make.Button<SimpleButton>("Btn" + i, screen.gameObject, 0f, 70f - 50f * i);
			}
			return screen;
		}

		/// <summary>
		/// The pool of the level's effects, bullets and messages, each from a prefab.
		/// </summary>
		static void Pool()
		{
			List<ObjectPool.ObjectPoolEntry> entries = new List<ObjectPool.ObjectPoolEntry>();

			Bullet bullet = Make.Prefab("Bullet").AddComponent<Bullet>();
			bullet.gameObject.layer = SolidLayer;
			Rigidbody body = bullet.gameObject.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			bullet.gameObject.AddComponent<SphereCollider>().radius = 8f;
			Make.Sprite("Gfx", bullet.gameObject, 0f, 0f, "bullet");
			bullet.Sfx = Clip("bullet hit");
			entries.Add(Entry(Make.Wire(bullet), 8));

			Blast blast = Make.Prefab("Blast").AddComponent<Blast>();
			Make.Sprite("Gfx", blast.gameObject, 0f, 0f, "blast/1", "blast/2", "blast/3");
			entries.Add(Entry(blast, 4));

			Shockwave shockwave = Make.Prefab("Shockwave").AddComponent<Shockwave>();
			Animated<tk2dAnimatedSprite>("Gfx", shockwave.gameObject, AnimationClip("Shockwave", false), AnimationClip("ShockwaveBig", false), AnimationClip("ShockwaveBlue", false));
			entries.Add(Entry(shockwave, 4));

			Particle particle = Make.Prefab("Particle").AddComponent<Particle>();
			Animated<tk2dAnimatedSprite>("Gfx", particle.gameObject, AnimationClip("Particle", true), AnimationClip("Particle2", true),
				AnimationClip("Particle-deathexplosion", true), AnimationClip("Particle-blue", true), AnimationClip("Particle-green", true));
			entries.Add(Entry(particle, 4));

			GameObject text = Make.Prefab("TextEntity");
			text.AddComponent<tk2dTextMesh>();
			entries.Add(Entry(text.AddComponent<TextEntity>(), 4));

			TextMessage message = Make.Prefab("TextMessage").AddComponent<TextMessage>();
			Animated<tk2dAnimatedSprite>("GfxFlare", message.gameObject, AnimationClip("TextFlare", false), AnimationClip("TextFlareRed", false));
			Animated<tk2dAnimatedSprite>("GfxGlow", message.gameObject, AnimationClip("TextGlow", false), AnimationClip("TextGlowRed", false));
			Make.Text("TextMesh", message.gameObject);
			entries.Add(Entry(Make.Wire(message), 2));

			ShieldMessage shieldUp = Make.Prefab("ShieldMessage").AddComponent<ShieldMessage>();
			Make.Text("Text", shieldUp.gameObject);
			entries.Add(Entry(Make.Wire(shieldUp), 1));
			ShieldMessageDown shieldDown = Make.Prefab("ShieldMessageDown").AddComponent<ShieldMessageDown>();
			Make.Text("Text", shieldDown.gameObject);
			entries.Add(Entry(Make.Wire(shieldDown), 1));

			Make.Object<ObjectPool>("ObjectPool", null).Entries = entries.ToArray();
		}

		static ObjectPool.ObjectPoolEntry Entry(Entity pPrefab, int pCount)
		{
			return new ObjectPool.ObjectPoolEntry { Prefab = pPrefab, Count = pCount };
		}

		static void Course(int pLevel)
		{
			foreach (float x in new[] { -16f, 336f })
			{
				GameObject wall = Make.Object(x < 0 ? "WallLeft" : "WallRight", null, x, 0f, EndZ / 2);
				wall.layer = WallLayer;
				wall.AddComponent<BoxCollider>().size = new Vector3(32f, 40f, EndZ + 1000f);
			}

			float[] orbs = { 400f, 480f, 560f, 1400f, 2200f };
			foreach (float z in orbs)
			{
				LifeOrb orb = Zone<LifeOrb>("LifeOrb", 160f, z, 32f, 32f);
				Kinematic(orb.gameObject);
				Animated<tk2dAnimatedSprite>("Gfx", orb.gameObject, AnimationClip("LifeOrb", false));
				orb.Sfx = Clip("life orb");
			}

			SuperLifeOrb superOrb = Make.Object<SuperLifeOrb>("SuperLifeOrb", null, 160f, 0f, 800f);
			Make.Sprite("HardCurrencyBoxEmpty", superOrb.gameObject, 0f, 0f, "hc_box_empty");
			HomingHardCurrency currency = Zone<HomingHardCurrency>("HomingHC", 0f, 0f, 32f, 32f);
			currency.transform.parent = superOrb.transform;
			currency.transform.localPosition = Vector3.zero;
			Kinematic(currency.gameObject);
			Make.Sprite("Gfx", currency.gameObject, 0f, 0f, "hc_orb");
			Make.Wire(superOrb);

			CheckpointWithShield(1000f);
			SpeedZone speedZone = Zone<SpeedZone>("SpeedZone", 160f, 1200f, 320f, 40f);
			Make.Set(speedZone, "speedSetting", new List<float> { 2f, 3f });
			speedZone.Sfx = Clip("speed zone");

			Bump bump = Zone<Bump>("Bump", 160f, 1500f, 64f, 64f);
			Animated<tk2dAnimatedSprite>("Gfx", bump.gameObject, AnimationClip("Bump", false), AnimationClip("BumpJump", true));
			bump.Sfx = Clip("bump");
			Solid<Spike>("Spike", 160f, 1800f, 48f, 48f, "spike").Sfx = Clip("spike");
			Solid<Spike>("Spike", 290f, 1600f, 60f, 48f, "spike").Sfx = Clip("spike");

			Turret turret = Solid<Turret>("Turret", 32f, 2000f, 40f, 40f, "turret/0", "turret/1", "turret/2", "turret/3", "turret/4", "turret/5", "turret/6", "turret/7");
			turret.gameObject.tag = "Turret";
			turret.bulletSpeedSetting = new List<float> { 5f, 6f };
			turret.reloadtimeSetting = new List<float> { 1.5f, 1.2f };
			turret.Sfx = Clip("turret");

			Windmill windmill = Make.Object<Windmill>("Windmill", null, 360f, 0f, 2400f);
			windmill.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			windmill.gameObject.layer = ZoneLayer;
			SphereCollider reach = windmill.gameObject.AddComponent<SphereCollider>();
			reach.radius = 190f;
			reach.isTrigger = true;
			GameObject arms = Make.Object("Arms", windmill.gameObject);
			for (int i = 0; i < windmill.numberOfRods; i++)
			{
				WindmillRod rod = Make.Object<WindmillRod>("Rod", arms);
				rod.transform.localRotation = Quaternion.Euler(0f, 0f, 120f * i);
				Make.Sprite("Gfx", rod.gameObject, 100f, 0f, "windmill_rod");
				Make.Wire(rod);
			}
			windmill.rotationSpeedSetting = new[] { 1f, 1.5f };
			windmill.Sfx = Clip("windmill");
			Make.Wire(windmill);

			MovingObstacle blocker = Solid<MovingObstacle>("MovingObstacle", 70f, 2800f, 40f, 40f, "blocker");
			Kinematic(blocker.gameObject);
			blocker.amplitude = 50f;
			blocker.speedSetting = new List<float> { 2f, 3f };

			CheckpointWithShield(3000f);

			if (pLevel == 11 || pLevel == 23)
			{
				Zone<EndShip>("EndShip", 160f, EndZ, 320f, 40f).Sfx = Clip("end ship");
			}
			else
			{
				Zone<EndOfLevel>("EndOfLevel", 160f, EndZ, 320f, 40f).Sfx = Clip("end of level");
			}
		}

		/// <summary>
		/// A checkpoint across the track with a shield pickup in the middle lane (shown while the
		/// shield booster is on and the vessel has lost its shield).
		/// </summary>
		static void CheckpointWithShield(float pZ)
		{
			Checkpoint checkpoint = Zone<Checkpoint>("Checkpoint", 160f, pZ, 320f, 40f);
			Make.Sprite("Gfx", checkpoint.gameObject, 0f, 0f, "checkpoint");
			Shield shield = Zone<Shield>("Shield", 160f, pZ, 40f, 40f);
			shield.transform.parent = checkpoint.transform;
			Make.Sprite("Gfx", shield.gameObject, 0f, 0f, "shield");
			shield.sfx = Clip("shield up");
		}

		/// <summary>
		/// A course object with a trigger box on the zone layer and a sprite named after it.
		/// </summary>
		static T Zone<T>(string pName, float pX, float pZ, float pWidth, float pDepth) where T : Component
		{
			T zone = Make.Object<T>(pName, null, pX, 0f, pZ);
			zone.gameObject.layer = ZoneLayer;
			BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
			box.size = new Vector3(pWidth, 40f, pDepth);
			box.isTrigger = true;
			return zone;
		}

		/// <summary>
		/// A course object with a solid box on the solid layer (the vessel collides with it while on
		/// the ground) and a sprite.
		/// </summary>
		static T Solid<T>(string pName, float pX, float pZ, float pWidth, float pDepth, params string[] pSpriteNames) where T : Component
		{
			T solid = Make.Object<T>(pName, null, pX, 0f, pZ);
			solid.gameObject.layer = SolidLayer;
			solid.gameObject.AddComponent<BoxCollider>().size = new Vector3(pWidth, 40f, pDepth);
			Make.Sprite("Gfx", solid.gameObject, 0f, 0f, pSpriteNames);
			return solid;
		}

		static void Kinematic(GameObject pObject)
		{
			Rigidbody body = pObject.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
		}

		/// <summary>
		/// An animated sprite with its own library of clips (the first one its default), showing the
		/// default clip's first frame.
		/// </summary>
		static T Animated<T>(string pName, GameObject pParent, params tk2dSpriteAnimationClip[] pClips) where T : tk2dSpriteAnimator
		{
			T sprite = Make.Object<T>(pName, pParent);
			tk2dSpriteAnimation library = ScriptableObject.CreateInstance<tk2dSpriteAnimation>();
			library.clips = pClips;
			Make.Set(sprite, "_library", library);
			sprite.SetSprite(pClips[0].frames[0].spriteCollection, pClips[0].frames[0].spriteId);
			return sprite;
		}

		/// <summary>
		/// A clip of blank frames named "clip/0".."clip/3" (or the given ids of that collection),
		/// played in a loop or once.
		/// </summary>
		static tk2dSpriteAnimationClip AnimationClip(string pName, bool pOnce, params int[] pSpriteIds)
		{
			tk2dSpriteCollectionData collection = ScriptableObject.CreateInstance<tk2dSpriteCollectionData>();
			collection.spriteNames = new[] { pName + "/0", pName + "/1", pName + "/2", pName + "/3" };
			int[] ids = pSpriteIds.Length > 0 ? pSpriteIds : new[] { 0, 1, 2, 3 };
			tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				frames[i] = new tk2dSpriteAnimationFrame { spriteCollection = collection, spriteId = ids[i] };
			}
			return new tk2dSpriteAnimationClip
			{
				name = pName,
				frames = frames,
				wrapMode = pOnce ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop
			};
		}

		/// <summary>
		/// A sound of one second.
		/// </summary>
		static AudioClip Clip(string pName)
		{
			return new AudioClip { name = pName, length = 1f };
		}
	}
}
