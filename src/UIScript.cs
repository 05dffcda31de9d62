/*
 * Runs the menu buttons and switches input mode each frame. Without a gamepad, the cursor is shown
 * and the UI selection cleared. With a gamepad, the cursor is hidden and selectedButton is focused
 * when nothing is selected, so stick navigation has a starting point.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class UIScript : MonoBehaviour
{
    [SerializeField] private Image teleportLocatorDisabled;
    [SerializeField] private Image easyModeDisabled;
    [SerializeField] private Image aimAssistDisabled;
    [SerializeField] private GameObject selectedButton;
    void Update()
    {
        if (Gamepad.all.Count == 0)
        {
            Cursor.visible = true;
            EventSystem.current.SetSelectedGameObject(null);
        }
        else
        {
            Cursor.visible = false;
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(selectedButton);
            }
        }
    }
    public void StartButton()
    {
        // Resetting the timer restarts the 3-second gate that PlayerScript uses for flashing.
        SettingsScript.gameTimer = 0;
        SceneManager.LoadScene("MainGame");
    }

    public void ExitButton()
    {
        Application.Quit();
    }

    public void RetryButton()
    {
        // Retry returns to the start menu rather than straight into the game.
        SceneManager.LoadScene("StartMenu");
    }

    public void TeleportLocatorButton()
    {
        SettingsScript.teleportLocator = !SettingsScript.teleportLocator;
        // The overlay flips from its own visibility, not from the flag, so the two match only if
        // they start matching. isActiveAndEnabled is also false when the object is inactive.
        teleportLocatorDisabled.enabled = !teleportLocatorDisabled.isActiveAndEnabled;
    }

    public void EasyModeButton()
    {
        SettingsScript.easyMode = !SettingsScript.easyMode;
        easyModeDisabled.enabled = !easyModeDisabled.isActiveAndEnabled;
    }

    public void AimAssistButton()
    {
        SettingsScript.aimAssist = !SettingsScript.aimAssist;
        aimAssistDisabled.enabled = !aimAssistDisabled.isActiveAndEnabled;
    }
}
