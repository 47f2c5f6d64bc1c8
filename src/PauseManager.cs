/*
 * Pause overlay. Escape toggles the canvas and freezes time scale while it shows. ExitGame(true)
 * restores time scale and loads scene 0; otherwise it only hides the confirmation box.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Canvas))]
public class PauseManager : MonoBehaviour
{
    public GameObject ConfirmationBox;
    Canvas _canvas;

    void Start()
    {
        _canvas = GetComponent<Canvas>();
        if (_canvas.enabled)
        {
            _canvas.enabled = false;
        }
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            TogglePause();
        }
    }

    public void OpenConfirmation()
    {
        ConfirmationBox.SetActive(true);
    }

    public void TogglePause()
    {
        _canvas.enabled = !_canvas.enabled;
        Time.timeScale = _canvas.enabled ? 0 : 1;
    }

    public void ExitGame(bool really = false)
    {
        if (!really)
        {
            ConfirmationBox.SetActive(false);
            return;
        }

        // Time.timeScale is global and survives scene loads, so it is reset before leaving.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }
}
