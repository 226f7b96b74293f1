/*
 * Pause popup buttons: Menu sets MENU, hides the popup and opens the menu window; Continue
 * restores PLAYING and hides it.
 */
using UnityEngine;

public class PopupPause : MonoBehaviour
{
    private void OnEnable()
    {
    }

    public void Menu()
    {
        GameManager.gameState = GameState.MENU;
        gameObject.SetActive(false);
        WindowManager.OpenWindow(WindowName.GW_MENU);
    }

    public void Continue()
    {
        GameManager.gameState = GameState.PLAYING;
        gameObject.SetActive(false);
    }
}
