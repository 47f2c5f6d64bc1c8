/*
 * Button handlers for the main menu: load scene 1, quit the application, or show the tutorial or
 * credits panel in place of the main panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject TutorialPanel;
    public GameObject CreditsPanel;
    public GameObject MainPanel;

    public void PlayGame()
    {
        SceneManager.LoadScene(1);
    }

    public void ToggleInstructions()
    {
        // Each toggle flips its own panel. Opening it hides the other two, and closing it brings
        // back only the main panel.
        TutorialPanel.SetActive(!TutorialPanel.activeInHierarchy);
        if (TutorialPanel.activeInHierarchy)
        {
            MainPanel.SetActive(false);
            CreditsPanel.SetActive(false);
        }
        else
        {
            MainPanel.SetActive(true);
        }
    }

    public void ToggleCredits()
    {
        CreditsPanel.SetActive(!CreditsPanel.activeInHierarchy);
        if (CreditsPanel.activeInHierarchy)
        {
            TutorialPanel.SetActive(false);
            MainPanel.SetActive(false);
        }
        else
        {
            MainPanel.SetActive(true);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
