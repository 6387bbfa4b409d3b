// What a scene's tk2d button does (scene data, not a script of the game): on a tap it sends its
// message, with its argument, to its target object.
using UnityEngine;

public class SceneButton : MonoBehaviour
{
	public string target, message, argument;

	void OnMouseDown()
	{
		GameObject.Find(target).SendMessage(message, argument);
	}
}
