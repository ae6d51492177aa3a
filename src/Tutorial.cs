using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// Pushes the departure cutscene each time a QUESTLINE_COMPLETE event arrives, until this
		// object is destroyed.
		Game.gameStream.EventsOfType<QuestEvent>().Where(e => e.type == QuestEvent.EventType.QUESTLINE_COMPLETE).Subscribe((e) =>
		{
			Game.instance.sceneManager.PushScene("Cutscene_LeaveFoundersIsle", null, null);
		}).AddTo(this);
	}
}
