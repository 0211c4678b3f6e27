/*
 * Drives the example app as a separate process and checks what it prints. RunAt starts example.dll
 * with a screen size, writes the whole script of host actions to its standard input, closes that
 * input, and returns everything the app wrote. Most tests assert on that text, often through
 * Shown, which picks out the lines of one `show` target. One test instead builds scene objects in
 * this process and advances them with Player.Step.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each script of host actions runs in an example process of its own, as one run of the app.
/// </summary>
public class ExampleTests {

	static string RunAt(string screen, params string[] actions){

		// Uses the host executable named by DOTNET_HOST_PATH when that is set, else resolves
		// dotnet from the path. The dll path is quoted so a build directory with spaces stays one
		// argument.
		ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
			"\"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\" --screen " + screen){
			RedirectStandardInput = true, RedirectStandardOutput = true };
		using Process example = Process.Start(start);
		// Actions are joined by newlines into one script and written in a single call.
		example.StandardInput.Write(string.Join("\n", actions));
		// Closing input marks the end of the script. Without it, an app still waiting for another
		// line would never exit, and ReadToEnd below would block.
		example.StandardInput.Close();
		// All output is read before WaitForExit, so a child that fills the output pipe is not left
		// waiting on a reader that is itself waiting for the exit.
		string output = example.StandardOutput.ReadToEnd();
		example.WaitForExit();
		return output;
	}

	/// <summary>
	/// Unless a test picks a size, the app runs at 1024x768, which the screen-width theory below
	/// puts in the HD tier.
	/// </summary>
	static string Run(params string[] actions) => RunAt("1024x768", actions);

	/// <summary>
	/// The lines that `show NAME` printed, in order.
	/// </summary>
	static string[] Shown(string output, string name) =>
		output.Split('\n').Where(line => line.StartsWith(name + ": ")).ToArray();

	[Fact]
	public void The_splash_asks_for_level_one_as_it_starts(){

		// An empty script shows only start-up output, and StartsWith requires the level request to
		// be the very first line.
		string output = Run();
		Assert.StartsWith("Application: level 1 asked for", output);
		Assert.Contains("Trackable BrainTarget lost", output);
	}

	[Fact]
	public void Loader_shows_the_dialog_and_loads_once(){

		// Loader is loaded twice, yet exactly one dialog line and one async line may appear. The
		// 0.75 progress line must come directly before the loaded line.
		string output = Run("load Loader", "wait 0.2", "load Loader", "wait 0.2");
		Assert.Single(Shown(output, "EtceteraAndroid"));
		Assert.Contains("Loading... 0.75\nApplication: level Brain loaded", output);
		Assert.Single(output.Split('\n'), line => line == "Loading... (Async)");
	}

	[Fact]
	public void Quiet_loader_loads_without_a_dialog(){

		string output = Run("load Quiet Loader", "wait 0.2");
		Assert.Contains("Application: level Brain loaded", output);
		Assert.DoesNotContain("progress dialog", output);
	}

	[Fact]
	public void Tracking_switches_the_target_and_the_panels_in_range(){

		// Each `show` prints after the preceding `track` event, so index 0 of each name reflects
		// found and index 1 reflects lost.
		string output = Run("track found", "show Brain", "show TMS Panel", "show Plasticity Panel",
			"track lost", "show Brain", "show TMS Panel");
		string[] brain = Shown(output, "Brain");
		Assert.EndsWith("MeshRenderer enabled | Collider enabled", brain[0]);
		Assert.EndsWith("MeshRenderer disabled | Collider disabled", brain[1]);
		// The last ten characters of a line are exactly "alpha 1.00" or "alpha 0.00".
		Assert.Equal(new[]{ "alpha 1.00", "alpha 0.00" }, Shown(output, "TMS Panel").Select(l => l.Substring(l.Length - 10)));
		Assert.EndsWith("alpha 0.00", Shown(output, "Plasticity Panel")[0]);
	}

	[Fact]
	public void Marker_buttons_follow_their_markers_and_fade_by_distance(){

		string output = Run("track found", "camera 0 0 -600", "wait 0.5", "show TMS", "show Plasticity",
			"camera 0 0 -50", "wait 0.5", "show TMS", "show Plasticity");
		// The prefix includes ": ", so "TMS" matches only the marker's own lines, not "TMS 1" or
		// "TMS 2".
		string[] tms = Shown(output, "TMS"), plasticity = Shown(output, "Plasticity");
		Assert.StartsWith("TMS: active at (-128.0, 76.8, 600.0)", tms[0]);
		Assert.Contains("label alpha 0.00", tms[0]);
		Assert.Contains("label alpha 0.00", plasticity[0]);
		// Moving the camera from depth 600 to 50 makes the marker twelve times nearer, and its
		// screen offset grows by the same factor: -128 × 12 = -1536 and 76.8 × 12 = 921.6. The
		// label fades from 0.00 in to 1.00.
		Assert.StartsWith("TMS: active at (-1536.0, 921.6, 50.0)", tms[1]);
		Assert.Contains("label alpha 1.00", tms[1]);
		Assert.Contains("label alpha 1.00", plasticity[1]);
	}

	[Fact]
	public void A_marker_tap_opens_its_topic_and_ignores_other_markers(){

		// Both markers are tapped before any wait. A single NGUITools line and no Neurofeedback
		// line mean only the first tap opens a topic. The first page is active with bullet 0
		// checked, Left disabled and the slider hidden.
		string output = Run("tap TMS", "tap Neurofeedback", "wait 0.6", "show Info Backdrop", "show TMS 1",
			"show TMS 2", "show Bullet(Clone)0", "show Bullet(Clone)2", "show Left", "show Right", "show Brain Slider");
		Assert.Single(Shown(output, "NGUITools"));
		Assert.DoesNotContain("Neurofeedback\n", output);
		Assert.Contains("UIPanel alpha 1.00", Shown(output, "Info Backdrop")[0]);
		Assert.Contains("active at (0.0, 0.0, 0.0) rotation (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0) | UIPanel alpha 1.00", Shown(output, "TMS 1")[0]);
		Assert.Contains("alpha 0.00", Shown(output, "TMS 2")[0]);
		Assert.EndsWith("| UICheckbox checked", Shown(output, "Bullet(Clone)0")[0]);
		Assert.EndsWith("| UICheckbox unchecked", Shown(output, "Bullet(Clone)2")[0]);
		Assert.Contains("Collider disabled", Shown(output, "Left")[0]);
		Assert.Contains("Collider enabled", Shown(output, "Right")[0]);
		Assert.StartsWith("Brain Slider: inactive", Shown(output, "Brain Slider")[0]);
	}

	[Fact]
	public void A_single_page_topic_leaves_right_disabled(){

		// With one page, Right's collider stays off, so the tap reports it hit nothing.
		string output = Run("tap Displays", "tap Right", "show Right");
		Assert.Contains("tap Right: hit nothing", output);
		Assert.Contains("Collider disabled", Shown(output, "Right")[0]);
	}

	[Fact]
	public void Right_and_left_page_through_the_topic(){

		// The second Right and the Close fall inside the first slide. Bullet 1 ends up checked, so
		// only one page was advanced. The later steps walk from the third page, where Right is
		// disabled, back to the first, where Left is disabled.
		string output = Run("tap TMS", "wait 0.6", "tap Right", "tap Right", "tap Close", "wait 0.5",
			"show TMS 1", "show TMS 2", "wait 0.6", "show TMS 1", "show Bullet(Clone)0", "show Bullet(Clone)1",
			"tap Right", "wait 1.1", "show Right", "show Left", "tap Right", "tap Left", "wait 1.1",
			"show TMS 2", "show Bullet(Clone)1", "show Bullet(Clone)2", "tap Left", "wait 1.1", "show Left", "show TMS 1");
		string[] page1 = Shown(output, "TMS 1"), page2 = Shown(output, "TMS 2");
		// Half way through the slide: the first page leaves left, the second enters from the right.
		Assert.StartsWith("TMS 1: active at (-256.0, 0.0, 0.0)", page1[0]);
		Assert.StartsWith("TMS 2: active at (256.0, 0.0, 0.0)", page2[0]);
		Assert.StartsWith("TMS 1: active at (0.0, 0.0, 0.0)", page1[1]);
		Assert.Contains("alpha 0.00", page1[1]);
		Assert.EndsWith("| UICheckbox unchecked", Shown(output, "Bullet(Clone)0")[0]);
		Assert.EndsWith("| UICheckbox checked", Shown(output, "Bullet(Clone)1")[0]);
		Assert.Contains("Collider disabled", Shown(output, "Right")[0]);
		Assert.Contains("tap Right: hit nothing", output);
		Assert.Contains("Collider enabled", Shown(output, "Left")[0]);
		Assert.Contains("alpha 1.00", page2[1]);
		Assert.EndsWith("| UICheckbox checked", Shown(output, "Bullet(Clone)1")[1]);
		Assert.EndsWith("| UICheckbox unchecked", Shown(output, "Bullet(Clone)2")[0]);
		Assert.Contains("Collider disabled", Shown(output, "Left")[1]);
		Assert.Contains("alpha 1.00", page1[2]);
		// The close tapped mid-slide was ignored.
		Assert.DoesNotContain("inactive", string.Join("\n", page1));
	}

	[Fact]
	public void Close_hides_the_topic_and_the_next_tap_opens_afresh(){

		// After Close, the topic's bullet clones no longer exist and the slider is active again.
		// Each opening prints one NGUITools line, hence two in all.
		string output = Run("tap TMS", "wait 0.6", "tap Close", "show Info Backdrop", "show TMS 1",
			"show Bullet(Clone)0", "show Brain Slider", "tap Neurofeedback", "wait 0.6", "show Neurofeedback 1", "show Right");
		Assert.Contains("alpha 0.00", Shown(output, "Info Backdrop")[0]);
		Assert.StartsWith("TMS 1: inactive", Shown(output, "TMS 1")[0]);
		Assert.Contains("show Bullet(Clone)0: nothing is named so", output);
		Assert.StartsWith("Brain Slider: active", Shown(output, "Brain Slider")[0]);
		Assert.Equal(2, Shown(output, "NGUITools").Length);
		Assert.Contains("alpha 1.00", Shown(output, "Neurofeedback 1")[0]);
		Assert.Contains("Collider enabled", Shown(output, "Right")[0]);
	}

	[Fact]
	public void The_filter_boxes_hide_the_other_field_and_stay_exclusive(){

		// HumanPerf shows TMS and hides Neurofeedback. Tapping Medicine unchecks HumanPerf and
		// reverses them. A second Medicine tap unchecks every box, and the camera then moves back
		// to depth 600.
		string output = Run("track found", "tap HumanPerf", "wait 0.5", "show TMS", "show Neurofeedback",
			"tap Medicine", "wait 0.5", "show HumanPerf", "show TMS", "show Neurofeedback",
			"tap Medicine", "wait 0.5", "show TMS", "show Plasticity", "camera 0 0 -600", "wait 0.5", "show TMS");
		string[] tms = Shown(output, "TMS"), neurofeedback = Shown(output, "Neurofeedback");
		Assert.Contains("label alpha 1.00", tms[0]);
		Assert.Contains("label alpha 0.00", neurofeedback[0]);
		Assert.Contains("UICheckbox unchecked", Shown(output, "HumanPerf")[0]);
		Assert.Contains("label alpha 0.00", tms[1]);
		Assert.Contains("label alpha 1.00", neurofeedback[1]);
		// Unchecked: every marker in range shows; Plasticity, beyond the fade distance, does not.
		Assert.Contains("label alpha 1.00", tms[2]);
		Assert.Contains("label alpha 0.00", Shown(output, "Plasticity")[0]);
		// Back on Default, a HumanPerf marker fades with distance again.
		Assert.Contains("label alpha 0.00", tms[3]);
	}

	[Fact]
	public void Info_opens_the_web_form(){

		Assert.Contains("web view opens http://bravateclabs.wufoo.com/forms/would-you-like-to-know-more/", Run("tap Info"));
	}

	[Fact]
	public void Each_video_button_opens_its_video(){

		// Each video's play line must be followed at once by its own web view line.
		string output = Run("tap Clinical Trials Video", "tap Neurofeedback Video");
		Assert.Contains("Play Clinical Trials Video\nEtceteraAndroid: web view opens http://youtu.be/lNLdjqea3ko", output);
		Assert.Contains("Play Neurofeedback Video\nEtceteraAndroid: web view opens http://www.youtube.com/watch?v=ywTlA9k5UbU", output);
	}

	[Fact]
	public void A_tap_dismisses_the_instructions_for_good(){

		// Once dismissed, the instructions are inactive, so a second tap finds no collider.
		string output = Run("tap Instructions", "show Instructions", "tap Instructions");
		Assert.StartsWith("Instructions: inactive", Shown(output, "Instructions")[0]);
		Assert.Contains("tap Instructions: hit nothing", output);
	}

	[Fact]
	public void The_slider_turns_the_brain_unless_a_topic_hides_it(){

		// A slide to 0.25 comes out as 90 degrees about y. The slide made while a topic is open is
		// rejected, so both Brain lines keep that rotation.
		string output = Run("slide 0.25", "show Brain", "tap TMS", "slide 0.5", "show Brain");
		Assert.All(Shown(output, "Brain"), line => Assert.Contains("rotation (0.0, 90.0, 0.0)", line));
		Assert.Contains("slide: the slider is hidden", output);
	}

	[Fact]
	public void The_brain_combines_its_child_meshes(){

		// The Brain reports one mesh of 24 vertices at three child offsets, and those children are
		// then inactive.
		string output = Run("show Brain", "show Cortex", "show Cerebellum");
		Assert.Contains("MeshFilter vertices 24 at (0.0, 0.0, 0.0) (0.0, 30.0, 0.0) (0.0, -20.0, 25.0)", Shown(output, "Brain")[0]);
		Assert.StartsWith("Cortex: inactive", Shown(output, "Cortex")[0]);
		Assert.StartsWith("Cerebellum: inactive", Shown(output, "Cerebellum")[0]);
	}

	[Fact]
	public void The_sorter_sets_each_groups_queue_and_removes_itself(){

		// The sorter's line ends at its transform scale with no component after it, and no error
		// may be printed.
		string output = Run("show Brain Material", "show Marker Material", "show Sorter");
		Assert.Contains("Brain Material: renderQueue 3000", output);
		Assert.Contains("Marker Material: renderQueue 3100", output);
		Assert.EndsWith("scale (1.0, 1.0, 1.0)", Shown(output, "Sorter")[0]);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void A_second_sorter_leaves_the_first_ones_queue(){

		// Both sorters list the same material with different queues. After one player step it
		// keeps 3000, the queue of the sorter created first.
		Material shared = new Material();
		foreach(int queue in new[]{ 3000, 3100 }){

			new GameObject("Sorter").AddComponent<RenderQueueSorter>().queueGroups = new[]{
				new RenderQueueSorter.QueueGroup{ queue = queue, materials = new[]{ shared } } };
		}
		Player.Step(1f / 60);
		Assert.Equal(3000, shared.renderQueue);
	}

	/// <summary>
	/// 639 wide falls to SD and 640 already reaches HD, while 1536 reaches SHD. Each tier fixes the
	/// root's manualHeight and the scan frame's x scale, and the Width and Height labels echo the
	/// screen size.
	/// </summary>
	[Theory]
	[InlineData("639x480", "SD", 640, 700)]
	[InlineData("640x480", "HD", 640, 700)]
	[InlineData("1024x768", "HD", 683, 780)]
	[InlineData("1536x1152", "SHD", 683, 880)]
	public void The_screen_width_picks_the_art_tier(string screen, string tier, int manualHeight, int scanWidth){

		string output = RunAt(screen, "show Reference Atlas", "show Reference Font 3", "show UI Root", "show Scan Frame", "show Width", "show Height");
		string[] size = screen.Split('x');
		Assert.EndsWith("replacement Atlas" + tier, Shown(output, "Reference Atlas")[0]);
		Assert.EndsWith("replacement Font3" + tier, Shown(output, "Reference Font 3")[0]);
		Assert.EndsWith("manualHeight " + manualHeight, Shown(output, "UI Root")[0]);
		Assert.Contains("scale (" + scanWidth + ".0, 500.0, 1.0)", Shown(output, "Scan Frame")[0]);
		Assert.Contains("text \"Width: " + size[0] + "\"", Shown(output, "Width")[0]);
		Assert.Contains("text \"Height: " + size[1] + "\"", Shown(output, "Height")[0]);
	}

	[Fact]
	public void An_unreadable_line_is_reported_and_the_run_goes_on(){

		// Three malformed lines each give one "cannot read" report, and the valid `show` after
		// them still runs.
		string output = Run("jump", "wait soon", "track maybe", "show Brain");
		Assert.Equal(3, output.Split('\n').Count(line => line.StartsWith("cannot read: ")));
		Assert.Single(Shown(output, "Brain"));
	}
}
