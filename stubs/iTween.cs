// A small working replacement for iTween: ValueTo, MoveTo and MoveFrom as linear tweens that
// advance with the player loop's frames and end exactly on their end value. It is not iTween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	Hashtable args;
	bool move;
	Vector3 from, to;
	float elapsed;

	public static Hashtable Hash(params object[] args){

		Hashtable table = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2){

			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Each update hands the value as a boxed float to onupdate: a method name sent to
	/// onupdatetarget (or the tweened object), or an Action&lt;object&gt;.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args){

		Launch(target, args, false, new Vector3(Get(args, "from"), 0, 0), new Vector3(Get(args, "to"), 0, 0));
	}

	/// <summary>
	/// Moves the local position to x, y (only islocal tweens are used here).
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args){

		Vector3 start = target.transform.localPosition;
		Launch(target, args, true, start, new Vector3(Get(args, "x"), Get(args, "y"), start.z));
	}

	/// <summary>
	/// Jumps to x, y and moves back to where the object was.
	/// </summary>
	public static void MoveFrom(GameObject target, Hashtable args){

		Vector3 end = target.transform.localPosition;
		target.transform.localPosition = new Vector3(Get(args, "x"), Get(args, "y"), end.z);
		Launch(target, args, true, target.transform.localPosition, end);
	}

	static void Launch(GameObject target, Hashtable args, bool move, Vector3 from, Vector3 to){

		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.move = move;
		tween.from = from;
		tween.to = to;
	}

	static float Get(Hashtable args, string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f;

	void Update(){

		elapsed += Time.deltaTime;
		float t = (elapsed - Get(args, "delay")) / Get(args, "time");
		if(t < 0){

			return;
		}
		Vector3 value = t >= 1 ? to : from + (to - from) * t;
		if(move){

			transform.localPosition = value;
		}
		else if(args["onupdate"] is Action<object> action){

			action(value.x);
		}
		else if(args["onupdate"] is string method){

			(args["onupdatetarget"] as GameObject ?? gameObject).SendMessage(method, value.x);
		}
		if(t >= 1){

			Destroy(this);
			if(args["oncomplete"] is string done){

				(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(done, args["oncompleteparams"]);
			}
		}
	}
}
