// The host's part of Word Smart: builds what the start-up scene holds (GameApp, the canvas with its
// AY_ViewManager, the event system), runs frames, and turns typed lines into touches and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Created by Start; Views and Show read it, so Start must run before any command.
	/// </summary>
	static GameObject canvas;
	/// <summary>
	/// The name given to "down", kept so that "up" sends its release to the same object.
	/// </summary>
	static string pressed;

	public static void Main()
	{
		// Only a line that is exactly "quit" after trimming stops the loop, as do end of input and
		// a quit requested by the game.
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
			Console.WriteLine("> " + line);
			Command(line.Trim());
		}
	}

	// the start-up scene
	public static void Start()
	{
		canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		// Unity defers Awake and OnEnable of components added to an inactive object, so the
		// manager's fields below are set before it first runs.
		canvas.SetActive(false);
		AY_ViewManager manager = canvas.AddComponent<AY_ViewManager>();
		// viewRoot is private, so it is set through reflection to the canvas itself.
		typeof(AY_ViewManager).GetField("viewRoot", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, canvas);
		manager.defaultViewName = "HomeScreen";
		manager.explicitCacheScreens = "";
		manager.explicitCacheDialogs = "";
		canvas.SetActive(true);
		GameObject app = new GameObject("GameApp");
		// Same order for GameApp: its ViewManager is assigned before activation runs its start-up
		// code.
		app.SetActive(false);
		app.AddComponent<GameApp>().ViewManager = manager;
		app.SetActive(true);
		// With no selection, "type" falls back to the top view's first InputField.
		EventSystem.current.SetSelectedGameObject(null);
		// Runs the scene for one second, the same call "wait 1" makes.
		Engine.Run(1);
	}

	public static void Command(string line)
	{
		// Splits off the first word only, so the argument keeps its spaces; with no space the
		// argument is empty.
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "show":
			Console.Write(Show());
			return;
		case "tap":
			// A tap sends press, release and click to the same name, all before a single step.
			Send(arg, "down");
			Send(arg, "up");
			Send(arg, "click");
			break;
		case "down":
			pressed = arg;
			Input.SetMouseButton(true);
			Send(arg, "down");
			break;
		case "enter":
			Send(arg, "enter");
			break;
		case "up":
			// Releases the mouse button even without an earlier "down"; a release event is sent
			// only if a name was pressed.
			Input.SetMouseButtonUp();
			if (pressed != null) Send(pressed, "up");
			pressed = null;
			break;
		case "back":
			// The key is read through Input.GetKeyDown in AY_View.Update during the step that
			// follows.
			Input.SetKeyDown(KeyCode.Escape);
			break;
		case "type":
			GameObject focused = EventSystem.current.currentSelectedGameObject;
			InputField field = focused ? focused.GetComponent<InputField>() : null;
			// Views() lists the open views with the top one last, so [^1] searches the topmost
			// view.
			if (field == null) field = Views()[^1].GetComponentInChildren<InputField>();
			if (field == null) Console.WriteLine("no input field");
			else field.text = arg;
			break;
		case "drag":   // a finger drags the named ScrollRect's content by DX DY over 10 frames, then lifts it
			string[] drag = arg.Split(' ');
			if (drag.Length < 3) { Console.WriteLine("drag NAME DX DY"); return; }
			GameObject dragged = EventSystem.Find(drag[0]);
			ScrollRect scroll = dragged ? dragged.GetComponent<ScrollRect>() : null;
			if (scroll == null) { Console.WriteLine("no scroll named " + drag[0]); return; }
			// The total is split into ten equal moves, e.g. "drag list 0 -300" moves the content
			// (0, -30) per frame.
			Vector2 move = new Vector2(float.Parse(drag[1], CultureInfo.InvariantCulture), float.Parse(drag[2], CultureInfo.InvariantCulture)) / 10;
			scroll.OnBeginDrag(new PointerEventData());
			for (int i = 0; i < 10; i++) {
				scroll.content.anchoredPosition += move;
				// Sets a velocity matching the movement while dragging; after the drag ends it is
				// set to zero so the content does not keep sliding.
				scroll.velocity = move / Time.deltaTime;
				Engine.Step();
			}
			scroll.OnEndDrag(new PointerEventData());
			scroll.velocity = new Vector2();
			break;
		case "wait":
			// "wait" and "show" return without the extra step that other commands get.
			Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			return;
		case "alert":
			if (!AndroidDevice.AnswerAlert(int.Parse(arg))) Console.WriteLine("no alert");
			break;
		default:
			Console.WriteLine("commands: show, tap NAME, down CELL, enter CELL, up, back, type TEXT, drag NAME DX DY, wait SECONDS, alert N, quit");
			return;
		}
		// Gives the game one frame to react to the input just sent.
		Engine.Step();
	}

	static void Send(string name, string kind)
	{
		// Prints a notice when the event system finds nothing to send the event to.
		if (!EventSystem.Send(name, kind)) Console.WriteLine("nothing named " + name);
	}

	// the open views, top last
	static List<AY_View> Views()
	{
		List<AY_View> views = new List<AY_View>();
		foreach (AY_View view in canvas.GetComponentsInChildren<AY_View>()) {
			// Keeps only views whose grandparent is the canvas, i.e. views placed in a layer
			// directly under it; the manager on the canvas itself is left out.
			if (view.gameObject != canvas && view.transform.parent.parent == canvas.transform) views.Add(view);
		}
		return views;
	}

	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (AY_View view in Views()) {
			text.AppendLine("[" + view.viewName + "]");
			foreach (Text t in view.GetComponentsInChildren<Text>()) {
				if (t.enabled && t.text != "") text.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " "));
			}
			AY_Button[] buttons = view.GetComponentsInChildren<AY_Button>();
			foreach (AY_Button b in buttons) {   // one of several same-named buttons under its parent's name
				// Same-named buttons are shown with their parent's name, e.g. two "btn_Play" under
				// "row1" and "row2" print as row1/btn_Play and row2/btn_Play.
				bool shared = Array.FindAll(buttons, o => o.name == b.name).Length > 1;
				text.AppendLine("  (" + (shared ? b.transform.parent.name + "/" : "") + b.name + ")");
			}
		}
		foreach (var alert in AndroidDevice.PendingAlerts) {
			text.AppendLine("[alert " + alert.title + ": " + alert.message + "]");
		}
		return text.ToString();
	}
}
