// The scenes, built in code with just the objects and components that the scripts look up.
using StandIn;
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// Maps each scene name to the builder that Engine.Load runs when that scene starts; a menu
	/// scene is only a camera with an AudioSource plus one object named for the scene holding its
	/// script.
	/// </summary>
	public static void Register() {
		Engine.Register("scnLoading", () => Menu<jsScnLoading>("scnLoading"));
		Engine.Register("scnStation", () => Menu<jsScnStation>("scnStation"));
		Engine.Register("scnResult", () => Menu<jsScnResultSuccess>("scnResult"));
		Engine.Register("scnStore", () => Menu<jsScnStore>("scnStore"));
		Engine.Register("scnCredits", () => Menu<jsScnCredits>("scnCredits"));
		Engine.Register("scnRecord", () => Menu<jsScnRecord>("scnRecord"));
		Engine.Register("scnByre", Byre);
		Engine.Register("scnRace00", Race);
	}

	/// <summary>
	/// The position is local to parent, or a world position when parent is null.
	/// </summary>
	private static GameObject Make(string name, Vector3 position, string tag = "Untagged", GameObject parent = null) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = (parent == null) ? null : parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	private static Collider Box(GameObject go, Vector3 size, bool trigger) {
		Collider c = go.AddComponent<Collider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	private static void Menu<T>(string scene) where T : MonoBehaviour {
		Make("Main Camera", Vector3.zero).AddComponent<AudioSource>();
		Make(scene, Vector3.zero).AddComponent<T>();
	}

	// the ox's gear meshes: a child per mesh that the master data names
	private static void GearMeshes(GameObject xox) {
		MD.Init();
		foreach (ItemBase[] section in new[] { MD.horns, MD.suits, MD.tails, MD.hoofs }) {
			foreach (ItemGear gear in section) {
				// Gear items that share a mesh name get one child only, tagged gear_mesh and given
				// a Renderer.
				if (xox.transform.Find(gear.mesh) == null) {
					Make(gear.mesh, Vector3.zero, "gear_mesh", xox).AddComponent<Renderer>();
				}
			}
		}
	}

	private static void Byre() {
		Make("Main Camera", Vector3.zero).AddComponent<AudioSource>();
		Make("Plane", Vector3.zero).transform.localScale = new Vector3(10, 1, 10);
		GameObject turntable = Make("Turntable", Vector3.zero);
		GearMeshes(Make("pfXOX", Vector3.zero, "Untagged", turntable));
		Make("scnByre", Vector3.zero).AddComponent<jsScnByre>();
	}

	private static void Race() {
		Make("Main Camera", Vector3.zero).AddComponent<AudioSource>();
		// the race first: its Update takes each frame's touches before the ox's
		Make("scnRace00", Vector3.zero).AddComponent<jsScnRace>();

		// The ox's controller box is 2 tall and centred 1 up, so it spans y 0 to 2 with its base
		// at the object's origin.
		GameObject xox = Make("pfXOX", Vector3.zero);
		xox.AddComponent<jsXOX>();
		xox.AddComponent<jsCameraFollow>();
		xox.AddComponent<Animation>();
		Collider ctrlr = xox.AddComponent<CharacterController>();
		ctrlr.center = new Vector3(0, 1, 0);
		ctrlr.size = new Vector3(1, 2, 1);
		xox.AddComponent<AudioSource>();
		Make("shadow", Vector3.zero, "Untagged", xox);
		GearMeshes(xox);
		Make("xoxRunSmoke", Vector3.zero).AddComponent<ParticleSystem>();
		// The terrain box, 1000 long centred at z 480 and 60 wide, spans z -20 to 980 and x -30 to
		// 30, under everything placed below.
		Box(Make("Terrain", new Vector3(0, 0, 480), "terrain"), new Vector3(60, 0.2f, 1000), false);

		// a short straight track along +z
		Box(Make("pfSilver", new Vector3(0, 0.5f, 12)), new Vector3(3, 1, 1), true);
		Box(Make("pfGold", new Vector3(0, 0.5f, 20)), new Vector3(3, 1, 1), true);
		ScoreItem("pfMuTong", 0, 32, -2);
		ScoreItem("pfCock", 1, 38, 1);
		ScoreItem("pfPig", 2, 50, 0);
		Box(Make("pfRock", new Vector3(0, 1, 70)), new Vector3(4, 2, 1), false);
		Box(Make("pfTimerLine", new Vector3(0, 1, 90)), new Vector3(20, 4, 1), true);
		Box(Make("pfChilli", new Vector3(0, 0.5f, 105)), new Vector3(3, 1, 1), true);

		// The fence at z 130 is a solid box holding a lap count of 0, with a plank child that has
		// a Rigidbody and its own box.
		GameObject zhalan = Make("pfZhalan", new Vector3(0, 1, 130), "zhalan");
		zhalan.AddComponent<jsZhalan>();
		zhalan.AddComponent<jsLapActivator>().laps = 0;
		Box(zhalan, new Vector3(8, 2, 0.5f), false);
		GameObject plank = Make("pfZhalanPlank", Vector3.zero, "Untagged", zhalan);
		plank.AddComponent<Rigidbody>();
		Box(plank, new Vector3(8, 0.5f, 0.2f), false);

		// Three triggers 60 wide and 10 apart, met along +z in this order: activator at 150, line
		// at 160, deactivator at 170.
		Box(Make("pfFinalLineActiver", new Vector3(0, 1, 150)), new Vector3(60, 4, 1), true);
		Box(Make("pfFinalLine", new Vector3(0, 1, 160)), new Vector3(60, 4, 1), true);
		Box(Make("pfFinalLineDeactiver", new Vector3(0, 1, 170)), new Vector3(60, 4, 1), true);

		// The trigger box sits on a child, while the tag and the lap count of 1 are on the fire
		// circle itself.
		GameObject fireCircle = Make("pfFireCircle", new Vector3(0, 1, 185), "fire_circle");
		fireCircle.AddComponent<jsLapActivator>().laps = 1;
		Box(Make("pfFireCircle_collider", Vector3.zero, "Untagged", fireCircle), new Vector3(8, 4, 1), true);
	}

	private static void ScoreItem(string name, int itemType, float z, int bonus) {
		GameObject go = Make(name, new Vector3(0, 0.5f, z), "score_item");
		// Type 2 gets jsAnimal and the others get jsScoreItem; both are set through one
		// jsScoreItem variable, and only type 2 also gets a motor and an Animation.
		jsScoreItem item = (itemType == 2) ? go.AddComponent<jsAnimal>() : go.AddComponent<jsScoreItem>();
		item.itemType = itemType;
		item.bonus = bonus;
		if (itemType == 2) {
			go.AddComponent<jsMoveMotor>();
			go.AddComponent<Animation>();
		}
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();
		Box(go, new Vector3(3, 1, 1), false);
	}
}
