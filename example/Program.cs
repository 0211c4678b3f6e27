// The start: plays Unity's part for the scripts in src/. It builds the splash and brain levels in
// code, as their scene files would (inspector values are set before Awake), runs the stand-in's
// player loop and turns lines on standard input into what the touch screen, the AR camera and the
// scene's buttons deliver. The README lists the host actions.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program {

	/// <summary>
	/// One player-loop step is a sixtieth of a second; the wait command turns seconds into a count
	/// of these steps.
	/// </summary>
	const float frame = 1f / 60;
	/// <summary>
	/// These are the enum values in declaration order. Index i ties each value to row i of places,
	/// to pages[i] and to one InfoPanel field, so BuildBrainScene needs exactly ten values: places
	/// has ten rows and pages[9] is read.
	/// </summary>
	static readonly BrainMarker.MarkerType[] types = (BrainMarker.MarkerType[])Enum.GetValues(typeof(BrainMarker.MarkerType));

	static void Main(string[] args){

		// An optional pair such as "--screen 1280x720" sets Screen.width to 1280 and Screen.height
		// to 720 before any script runs. Without it, the screen stays 1024 by 768.
		int screen = Array.IndexOf(args, "--screen");
		if(screen >= 0){

			string[] size = args[screen + 1].Split('x');
			Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
		}
		// Level 0, the splash.
		GameObject splash = Make("Splash");
		splash.AddComponent<SplashScene>();
		Player.Step(frame);
		// Application.LoadLevel only records the index. The host therefore checks whether a script
		// asked for level 1 during that first frame, and builds the level itself.
		if(Application.loadedLevel == 1){

			// Destroying the splash first takes its components out of the live list, so they get
			// no messages in level 1's frames.
			Object.Destroy(splash);
			BuildBrainScene();
			Console.WriteLine("example: level 1, the brain scene, is built");
			// This step gives every component of the new level its Awake and then its Start, after
			// BuildBrainScene has set their fields.
			Player.Step(frame);
		}
		string line;
		while((line = Console.ReadLine()) != null){

			try {
				Do(line.Trim());
			}
			catch(Exception e) when (e is FormatException || e is IndexOutOfRangeException){

				// A bad number, an unknown command or an unknown track word throws
				// FormatException, and a camera command with fewer than three coordinates throws
				// IndexOutOfRangeException. Both are reported and the loop reads on; any other
				// exception ends the program.
				Console.WriteLine("cannot read: " + line);
			}
		}
	}

	static void Do(string line){

		// At most two parts are kept, so "camera 0 0 -250" keeps "0 0 -250" as one argument and
		// "Image Target" stays one name.
		string[] words = line.Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		// The argument is looked up as a name for every command, though only tap, load and show
		// use the result; it is null where nothing has that name.
		Object named = Player.Find(arg);
		switch(words[0]){

			case "tap":
				// Like a touch ray, a tap hits only a GameObject that has a Collider, with its own
				// active flag set and the collider enabled. A parent's flag is not checked.
				Collider collider = named is GameObject tapped ? tapped.GetComponent<Collider>() : null;
				if(collider && collider.gameObject.active && collider.enabled){

					// Every script on the hit object gets OnClick, in the order its components
					// were added.
					collider.gameObject.SendMessage("OnClick");
				}
				else {

					Console.WriteLine("tap " + arg + ": hit nothing");
				}
				break;
			case "wait":
				// Seconds are rounded to whole frames. "wait 1" steps 60 frames, "wait 0.01" steps
				// one (0.6 rounds up), and zero or a negative time steps none.
				for(int i = (int)Math.Round(float.Parse(arg) / frame); i > 0; i--){

					Player.Step(frame);
				}
				break;
			case "track":
				// "found" reports TRACKED and "lost" reports NOT_FOUND to every handler registered
				// on the target.
				TrackableBehaviour target = ((GameObject)Player.Find("Image Target")).GetComponent<TrackableBehaviour>();
				target.OnTrackerUpdate(arg == "found" ? TrackableBehaviour.Status.TRACKED :
					arg == "lost" ? TrackableBehaviour.Status.NOT_FOUND : throw new FormatException());
				break;
			case "camera":
				float[] p = arg.Split(' ').Select(float.Parse).ToArray();
				// The camera has no parent, so its local position is its world position; "camera 0
				// 0 -250" puts it back where BuildBrainScene placed it.
				Camera.mainCamera.transform.localPosition = new Vector3(p[0], p[1], p[2]);
				break;
			case "slide":
				// The tag search finds only objects active in the scene, so this command fails
				// while the slider is hidden.
				GameObject slider = GameObject.FindGameObjectWithTag("BrainSlider");
				if(slider){

					// The value is clamped to 0..1, so 1.5 becomes 1. It then goes to
					// OnSliderChange on the slider's own scripts.
					slider.GetComponent<UISlider>().sliderValue = float.Parse(arg);
				}
				else {

					Console.WriteLine("slide: the slider is hidden");
				}
				break;
			case "load":
			case "show":
				// An unknown name and a destroyed object both test false here.
				if(!named){

					Console.WriteLine(line + ": nothing is named so");
				}
				else if(words[0] == "load"){

					((GameObject)named).SendMessage("LoadScene");
				}
				else {

					Console.WriteLine(Describe(named));
				}
				break;
			default:
				throw new FormatException();
		}
	}

	/// <summary>
	/// An object's state: active, local position, rotation and scale, then each component with
	/// what the scripts change on it.
	/// </summary>
	static string Describe(Object o){

		// Materials are not GameObjects, but Find still returns them by name.
		if(o is Material material){

			return material.name + ": renderQueue " + material.renderQueue;
		}
		GameObject go = (GameObject)o;
		Transform t = go.transform;
		string text = go.name + ": " + (go.active ? "active" : "inactive") + " at " + t.localPosition +
			" rotation " + t.localEulerAngles + " scale " + t.localScale;
		foreach(Component c in go.GetComponents<Component>()){

			// The arms are tried in order, so UILabel must stay above UIWidget, its base class, or
			// labels would lose their text; UISprite falls to the widget arm. For a MeshFilter,
			// eight vertices all at the origin print one position, "(0.0, 0.0, 0.0)".
			text += " | " + c.GetType().Name + c switch {
				UIPanel panel => " alpha " + panel.alpha.ToString("F2"),
				UILabel label => " alpha " + label.alpha.ToString("F2") + " text \"" + label.text + "\"",
				UIWidget widget => " alpha " + widget.alpha.ToString("F2"),
				UICheckbox box => box.isChecked ? " checked" : " unchecked",
				MarkerButton button => " label alpha " + button.childLabel.alpha.ToString("F2"),
				Collider collider => collider.enabled ? " enabled" : " disabled",
				Renderer renderer => renderer.enabled ? " enabled" : " disabled",
				MeshFilter filter => " vertices " + filter.mesh.vertices.Length + " at " +
					string.Join(" ", filter.mesh.vertices.Select(v => v.ToString()).Distinct()),
				UIRoot root => " manualHeight " + root.manualHeight,
				UIAtlas atlas => " replacement " + (atlas.replacement ? atlas.replacement.name : "none"),
				UIFont font => " replacement " + (font.replacement ? font.replacement.name : "none"),
				_ => ""
			};
		}
		return text;
	}

	/// <summary>
	/// The position is local to the parent; with no parent, the object is a scene root at that
	/// position.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0){

		GameObject go = new GameObject(name);
		go.transform.parent = parent ? parent.transform : null;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Make<T>(string name, GameObject parent) where T : Component => Make(name, parent).AddComponent<T>();

	/// <summary>
	/// Level 1, as its scene file would hold it.
	/// </summary>
	static void BuildBrainScene(){

		// The image target: the brain with two child meshes, and one marker a topic.
		GameObject imageTarget = Make("Image Target");
		imageTarget.AddComponent<TrackableBehaviour>().TrackableName = "BrainTarget";
		TrackableBehaviourHandler handler = imageTarget.AddComponent<TrackableBehaviourHandler>();
		GameObject brain = Make("Brain", imageTarget, 0, 0, 10);
		brain.AddComponent<CombineMesh>();
		// The brain's own mesh has eight vertices, all at the origin, since new Vector3 elements
		// are zero.
		brain.AddComponent<MeshFilter>().sharedMesh = new Mesh{ vertices = new Vector3[8] };
		brain.AddComponent<MeshRenderer>();
		brain.AddComponent<Collider>();
		string[] parts = { "Cortex", "Cerebellum" };
		for(int i = 0; i < parts.Length; i++){

			// Local to the brain, Cortex (i = 0) sits at (0, 30, 0) with a 6-vertex mesh, and
			// Cerebellum (i = 1) sits at (0, -20, 25) with a 10-vertex mesh.
			MeshFilter part = Make(parts[i], brain, 0, 30 - 50 * i, 25 * i).AddComponent<MeshFilter>();
			part.sharedMesh = new Mesh{ vertices = new Vector3[6 + 4 * i] };
			part.gameObject.AddComponent<MeshRenderer>();
		}

		// Nine markers lie within the fade distance of the camera, Plasticity beyond it.
		GameObject cam = Make("Main Camera", null, 0, 0, -250);
		// Camera.mainCamera looks for this tag, and the camera command goes through it.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		MainCam mainCam = cam.AddComponent<MainCam>();
		mainCam.tapAudioClip = new AudioClip{ name = "Tap" };
		mainCam.brain = brain;
		// Row i is marker i's position under the image target, which sits at the origin. From the
		// camera at (0, 0, -250), row 0 is about 275.9 away and rows 5 and 6, the farthest of the
		// first nine, are about 277.3 away; row 9 is 450 away.
		float[,] places = { { -100, 60, 0 }, { 80, 40, 0 }, { 0, 100, 0 }, { -60, -40, 0 }, { 60, -60, 0 },
			{ 120, 0, 0 }, { -120, 0, 0 }, { 0, -100, 0 }, { 30, 30, 20 }, { 0, 0, 200 } };

		GameObject ui = Make("UI Root");
		UIRoot root = ui.AddComponent<UIRoot>();
		root.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
		root.manualHeight = 640;
		GameObject backdrop = Make("Info Backdrop", ui);
		backdrop.AddComponent<UIPanel>().alpha = 0;
		InfoPanel info = backdrop.AddComponent<InfoPanel>();
		UIPanel[] markerPanels = new UIPanel[types.Length];
		MarkerButton[] markerButtons = new MarkerButton[types.Length];
		UIPanel[][] pages = new UIPanel[types.Length][];
		for(int i = 0; i < types.Length; i++){

			string topic = types[i].ToString();
			BrainMarker marker = Make<BrainMarker>(topic + " Marker", imageTarget);
			marker.markerType = types[i];
			marker.transform.localPosition = new Vector3(places[i, 0], places[i, 1], places[i, 2]);
			markerPanels[i] = Make<UIPanel>(topic + " Panel", ui);
			// The button carries the bare topic name, so "tap" with the topic name reaches it.
			MarkerButton button = Make<MarkerButton>(topic, markerPanels[i].gameObject);
			// Even indices are tagged HumanPerf and odd ones Medicine, five topics each.
			button.gameObject.tag = i % 2 == 0 ? "HumanPerf" : "Medicine";
			button.gameObject.AddComponent<Collider>();
			button.assocMarker = marker;
			button.childLabel = Make<UILabel>(topic + " Label", button.gameObject);
			button.childLabel.text = topic;
			button.childSprite = Make<UISprite>(topic + " Icon", button.gameObject);
			markerButtons[i] = button;
			// Three, two or one pages a topic; pages start hidden.
			pages[i] = new UIPanel[3 - i % 3];
			for(int p = 0; p < pages[i].Length; p++){

				pages[i][p] = Make<UIPanel>(topic + " " + (p + 1), backdrop);
				pages[i][p].alpha = 0;
				// The player loop skips an inactive page's scripts, and GetComponentsInChildren
				// leaves the page out.
				pages[i][p].gameObject.active = false;
			}
		}
		handler.scenePanels = markerPanels;
		// The pairing follows the enum's order, not InfoPanel's field order: index 2 goes to
		// displaysPanels and index 3 to chemicalMarkersPanels.
		info.tmsPanels = pages[0];
		info.neurofeedbackPanels = pages[1];
		info.displaysPanels = pages[2];
		info.chemicalMarkersPanels = pages[3];
		info.brainConnectivityPanels = pages[4];
		info.NSIPanels = pages[5];
		info.GeneticsPanels = pages[6];
		info.CECSPanels = pages[7];
		info.CTRAPanels = pages[8];
		info.plasticityPanels = pages[9];

		// The bullet row and its prefab: a checkbox whose check sprite is 20 wide.
		BulletSlider bullets = Make<BulletSlider>("Bullets", ui);
		bullets.gameObject.AddComponent<UIPanel>().alpha = 0;
		bullets.parentHolder = bullets.gameObject;
		// The prefab is an asset outside the scene, so it gets no Awake or Update. Copies made by
		// NGUITools.AddChild under a scene parent are scene objects whose scripts start fresh.
		bullets.bullet = Player.Asset("Bullet").AddComponent<UICheckbox>();
		bullets.bullet.checkSprite = Make<UISprite>("Check", bullets.bullet.gameObject);
		bullets.bullet.checkSprite.alpha = 0;
		bullets.bullet.checkSprite.transform.localScale = new Vector3(20, 20, 1);
		string[] navNames = { "Left", "Right", "Close" };
		for(int i = 0; i < navNames.Length; i++){

			InfoButton nav = Make<InfoButton>(navNames[i], ui);
			// Left, Right and Close get the values 1, 2 and 3; none of them gets 0.
			nav.buttonType = (InfoButton.ButtonType)(i + 1);
			nav.parentPanel = backdrop.GetComponent<UIPanel>();
			nav.bulletSlider = bullets;
			// Left and Right take taps only once a topic is open.
			nav.gameObject.AddComponent<Collider>().enabled = i == 2;
			// UIButton.isEnabled reads and writes the collider added just above, so enabling a
			// button is what lets a tap reach it.
			nav.gameObject.AddComponent<UIButton>();
		}

		GameObject slider = Make("Brain Slider", ui);
		slider.tag = "BrainSlider";
		slider.AddComponent<UISlider>();
		// SliderController shares the slider's object, so it receives the OnSliderChange that
		// UISlider sends.
		slider.AddComponent<SliderController>().brainTarget = brain;

		string[] filterNames = { "HumanPerf", "Medicine", "Info" };
		GUIButton[] filters = new GUIButton[filterNames.Length];
		for(int i = 0; i < filters.Length; i++){

			GameObject go = Make(filterNames[i], ui);
			if(i < 2){

				// Info has no checkbox, so the medicineBox and humanPerfBox lookups below are the
				// only ones that find one.
				go.AddComponent<UICheckbox>();
			}
			// The checkbox is added before GUIButton, so a tap toggles the box before GUIButton's
			// OnClick runs.
			filters[i] = go.AddComponent<GUIButton>();
			filters[i].buttonType = (GUIButton.ButtonType)i;
			go.AddComponent<Collider>();
		}
		foreach(GUIButton filter in filters){

			filter.labels = markerButtons;
			filter.humanPerfBox = filters[0].GetComponent<UICheckbox>();
			filter.medicineBox = filters[1].GetComponent<UICheckbox>();
		}

		string[] videoNames = { "Clinical Trials Video", "Neurofeedback Video" };
		for(int i = 0; i < videoNames.Length; i++){

			VideoPlayback video = Make<VideoPlayback>(videoNames[i], ui);
			video.thisType = (VideoPlayback.VideoType)(i + 1);
			video.gameObject.AddComponent<Collider>();
		}

		InstructionScreen instructions = Make<InstructionScreen>("Instructions", ui);
		instructions.parentPanel = instructions.gameObject.AddComponent<UIPanel>();
		instructions.gameObject.AddComponent<Collider>();

		// The reference atlas and fonts are assets; each tier's replacements are blank
		// placeholders under Resources/GUI.
		ResolutionSwitchController resolution = Make<ResolutionSwitchController>("Resolution", ui);
		resolution.ReferenceAtlas = Player.Asset("Reference Atlas").AddComponent<UIAtlas>();
		resolution.ReferenceFont1 = Player.Asset("Reference Font 1").AddComponent<UIFont>();
		resolution.ReferenceFont2 = Player.Asset("Reference Font 2").AddComponent<UIFont>();
		resolution.ReferenceFont3 = Player.Asset("Reference Font 3").AddComponent<UIFont>();
		foreach(string tier in new[]{ "SD", "HD", "SHD" }){

			foreach(string asset in new[]{ "Atlas", "Font1", "Font2", "Font3" }){

				// This fills twelve public fields, from SDAtlasName to SHDFont3Name, each with the
				// asset and tier names swapped: SDAtlasName gets "AtlasSD" and HDFont2Name gets
				// "Font2HD".
				typeof(ResolutionSwitchController).GetField(tier + asset + "Name").SetValue(resolution, asset + tier);
			}
		}
		resolution.screenWidthLabel = Make<UILabel>("Width", ui);
		resolution.screenHeightLabel = Make<UILabel>("Height", ui);
		resolution.scanFrame = Make("Scan Frame", ui);
		resolution.scanFrame.transform.localScale = new Vector3(700, 500, 1);

		Material brainMaterial = new Material{ name = "Brain Material" };
		Material markerMaterial = new Material{ name = "Marker Material" };
		// A material's renderQueue starts at 2000, so "show Brain Material" reports 2000 until
		// something sets 3000. The first group also holds a null entry.
		Make<RenderQueueSorter>("Sorter", null).queueGroups = new[]{
			new RenderQueueSorter.QueueGroup{ queue = 3000, materials = new[]{ brainMaterial, null } },
			new RenderQueueSorter.QueueGroup{ queue = 3100, materials = new[]{ markerMaterial } } };

		// Both loaders name the level "Brain"; "load Loader" or "load Quiet Loader" sends
		// LoadScene to it.
		Make<LoadLevel>("Loader", null).level = "Brain";
		Make<LoadNextLevelWithoutActivityView>("Quiet Loader", null).level = "Brain";
	}
}
