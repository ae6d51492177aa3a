/*
 * Starts the game through Title.StartGame when OnTitleAnimationEnd is called.
 */
using UnityEngine;

public class TitleAnimation : MonoBehaviour
{
    [SerializeField]
    Title script;

    public void OnTitleAnimationEnd()
    {
        script.StartGame();
    }

}
