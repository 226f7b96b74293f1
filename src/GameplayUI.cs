/*
 * Holds the win and pause popups and the stage and move texts behind a static instance. Pause
 * plays a click and opens the pause popup only while PLAYING.
 */
using UnityEngine;
using TMPro;

public class GameplayUI : MonoBehaviour
{
    public PopupWin popupWin;
    public PopupPause popupPause;

    public static GameplayUI instance;

    public TextMeshPro tStage;

    public TextMeshPro tMove;

    private void Awake()
    {
        instance = this;
    }

    public void Pause()
    {
        AudioManager.instance.PlaySound(AudioClipType.SE_Enter);

        if (GameManager.gameState == GameState.PLAYING)
        {
            GameManager.gameState = GameState.PAUSING;
            popupPause.gameObject.SetActive(true);
        }
    }
}
